using System;
using System.Configuration;
using System.Threading;

namespace Brivivel.CommunicationServer.Host
{
    /// <summary>
    /// Console start of the communication server: takes its settings from the config file (a site
    /// address given as the first argument stands for SiteUrl), starts the server and runs until
    /// the process is stopped.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port;
            if (!int.TryParse(ConfigurationManager.AppSettings["CommunicationServerPort"], out port))
            {
                port = 5571;
            }
            HBDataSources.SiteUrl = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["SiteUrl"];
            HBDataSources.TokenForService = ConfigurationManager.AppSettings["TokenForService"];
            HBDataSources.TokenForBulletinBoard = ConfigurationManager.AppSettings["TokenForBulletinBoard"];

            new CommunicationServer(port).Start();
            Console.WriteLine("Communication server listening on port {0}", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
