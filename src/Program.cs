using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Xml;

namespace TaskSvr
{
    // The start: IIS hosted Task.svc; here one ServiceHost serves TaskSvr.Task until the process is stopped.
    public static class Program
    {
        public static BasicHttpBinding Binding()
        {
            return new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
        }

        public static ServiceHost Open(string address)
        {
            ServiceHost host = new ServiceHost(typeof(Task), new Uri(address));
            host.AddServiceEndpoint(typeof(ITask), Binding(), "");
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        static void Main()
        {
            using (Open(ConfigurationManager.AppSettings["ServiceUrl"]))
            {
                Console.WriteLine("Task service at " + ConfigurationManager.AppSettings["ServiceUrl"]);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
