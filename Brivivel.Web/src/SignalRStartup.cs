/*
 * Wires SignalR's default hub route into the OWIN application pipeline.
 */
using Microsoft.AspNet.SignalR;
using Owin;

namespace Brivivel.Web
{
    public class SignalRStartup
    {
        public void Configuration(IAppBuilder app)
        {
            app.MapSignalR();
        }
    }
}
