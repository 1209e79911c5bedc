/*
 * Hosts the service in-process on a local HTTP address and calls it through the generated client.
 * Checks one data-contract round trip, then how faults from a null argument and from an SQL error
 * reach the client.
 */
using System;
using System.ServiceModel;
using System.Threading;
using TaskSvr.TASKSVR;
using Xunit;

namespace BackEnd.Tests
{
    public class ServiceTests
    {
        // Mono's WCF client leaves a finished TransactionScope on its thread, which MySql.Data then refuses: call from a thread of its own.
        static void OnOwnThread(Action action)
        {
            // The worker thread captures any exception, and it is thrown again after Join, so a
            // failing assert inside still fails the test.
            Exception error = null;
            var thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            thread.Start();
            thread.Join();
            if (error != null) throw error;
        }

        [Fact]
        public void GetDataUsingDataContractRoundTripsThroughTheHostedService()
        {
            OnOwnThread(() =>
            {
                const string address = "http://127.0.0.1:8734/Task.svc";
                // The using block closes the host when the test ends, even if an assert fails.
                using (ServiceHost host = TaskSvr.Program.Open(address))
                {
                    var client = new TaskClient(TaskSvr.Program.Binding(), new EndpointAddress(address));
                    CompositeType answer = client.GetDataUsingDataContract(new CompositeType { BoolValue = true, StringValue = "Task" });
                    // The service appends "Suffix" to StringValue and returns BoolValue unchanged.
                    Assert.Equal("TaskSuffix", answer.StringValue);
                    Assert.True(answer.BoolValue);

                    // A null contract reaches the client only as a generic fault message.
                    var fault = Assert.ThrowsAny<FaultException>(() => client.GetDataUsingDataContract(null));
                    Assert.Equal("The service could not complete the request.", fault.Message);
                    // An SQL error reaches the client with the database's own message as the fault
                    // text.
                    fault = Assert.ThrowsAny<FaultException>(() => client.SelectDT("", "SELECT NoSuchColumn FROM users", "9001"));
                    Assert.Equal("Unknown column 'NoSuchColumn' in 'SELECT'", fault.Message);
                }
            });
        }
    }
}
