/*
 * Hosts the task service as a console process. Main reads the service address from app settings
 * and opens one ServiceHost with a single endpoint on a SOAP 1.1 basic HTTP binding. It then
 * blocks the main thread forever, so the host keeps serving. A service behaviour installed before
 * Open replaces every fault reply, so clients see either the operation's own fault message or one
 * generic sentence.
 */
using System;
using System.Configuration;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Xml;

namespace TaskSvr
{
    // The start: IIS hosted Task.svc; here one ServiceHost serves TaskSvr.Task until the process is stopped.
    public static class Program
    {
        public static BasicHttpBinding Binding()
        {
            // Size limits and reader quotas are raised to their maximums, so large byte-array
            // answers such as compressed data sets and images are not rejected for size.
            return new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
        }

        public static ServiceHost Open(string address)
        {
            ServiceHost host = new ServiceHost(typeof(Task), new Uri(address));
            host.AddServiceEndpoint(typeof(ITask), Binding(), "");
            // The behaviour must be added before host.Open. ApplyDispatchBehavior only runs while
            // the host builds its channel dispatchers during Open.
            host.Description.Behaviors.Add(new FaultMessages());
            host.Open();
            return host;
        }

        // A fault carries the message of the operation's own FaultException, and no other detail of the server:
        // any other exception answers with one plain text.
        class FaultMessages : IErrorHandler, IServiceBehavior
        {
            /// <summary>
            /// Returning false tells the dispatcher the error was not handled here, so its normal
            /// error processing continues after ProvideFault has shaped the reply.
            /// </summary>
            public bool HandleError(Exception error) => false;

            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                // For example, a FaultException("Task not found") reaches the client with that
                // exact text. A SQL or null-reference exception reaches it only as the generic
                // sentence, with no stack trace or inner message.
                string text = error is FaultException ? error.Message : "The service could not complete the request.";
                // The fault code uses the SOAP 1.1 envelope namespace with "Server", which matches
                // the envelope version of BasicHttpBinding.
                fault = Message.CreateMessage(version, MessageFault.CreateFault(new FaultCode("Server", "http://schemas.xmlsoap.org/soap/envelope/"), text), null);
            }

            public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
            {
                // The same handler instance is registered on every channel dispatcher, so each
                // endpoint the host opens gets the same fault shaping.
                foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
                    dispatcher.ErrorHandlers.Add(this);
            }

            public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters) { }

            public void Validate(ServiceDescription description, ServiceHostBase host) { }
        }

        static void Main()
        {
            using (Open(ConfigurationManager.AppSettings["ServiceUrl"]))
            {
                Console.WriteLine("Task service at " + ConfigurationManager.AppSettings["ServiceUrl"]);
                // Sleeping forever keeps the using block open, so the host is only torn down when
                // the process itself is stopped.
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
