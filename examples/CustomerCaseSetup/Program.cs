// Configures the help desk's customer-case project with CustomerCaseSetup, here on the help-desk
// stand-in, whose log shows each write: Setup() twice (the second adds no query twice), then
// CleanUp().
using System;
using MqCenCore;
using RoutingServiceElbetix;

namespace CustomerCaseSetupExample
{
    public static class Program
    {
        public static void Main()
        {
            var session = new MqCensusSessionCore();
            var logonInfo = new VNLogonInfoFile(VNLogonInfoFile.GetServiceLogonInfoFile());
            if (!session.OpenTrustedSession(logonInfo.User, logonInfo.CenSessionFile, "<trusted-session-password>"))
            {
                Console.WriteLine("Could not open a session.");
                return;
            }
            var project = session.Projects.Get(VNProject.ProjTemplate.CustomerCases);
            var setup = new CustomerCaseSetup(project);
            setup.Setup();
            setup.Setup();
            setup.CleanUp();
        }
    }
}
