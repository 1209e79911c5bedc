using System.ServiceModel;

using TaskSvr.TASKSVR;
using Xunit;

namespace BackEnd.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void GetDataUsingDataContractRoundTripsThroughTheHostedService()
        {
            const string address = "http://127.0.0.1:8734/Task.svc";
            using (ServiceHost host = TaskSvr.Program.Open(address))
            {
                var client = new TaskClient(TaskSvr.Program.Binding(), new EndpointAddress(address));
                CompositeType answer = client.GetDataUsingDataContract(new CompositeType { BoolValue = true, StringValue = "Task" });
                Assert.Equal("TaskSuffix", answer.StringValue);
                Assert.True(answer.BoolValue);

                var fault = Assert.ThrowsAny<FaultException>(() => client.GetDataUsingDataContract(null));
                Assert.Contains("composite", fault.Message);
            }
        }
    }
}
