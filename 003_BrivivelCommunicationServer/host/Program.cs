using System;
using System.Configuration;
using System.Threading;

namespace Brivivel.CommunicationServer.Host
{
    /// <summary>
    /// Console start of the communication server: takes its settings from the config file, starts
    /// the server and runs until the process is stopped.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            int port;
            if (!int.TryParse(ConfigurationManager.AppSettings["CommunicationServerPort"], out port))
            {
                port = 5571;
            }
            HBDataSources.SiteUrl = ConfigurationManager.AppSettings["SiteUrl"];
            HBDataSources.TokenForService = ConfigurationManager.AppSettings["TokenForService"];

            new CommunicationServer(port).Start();
            Console.WriteLine("Communication server listening on port {0}", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
