/*
 * Stops every running process named EmailCaddieNotifications when the program is uninstalled, then
 * hands over to the standard uninstall. Uninstall calls KillProcess first, and the base Uninstall
 * runs only after that returns.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Security.Permissions;

namespace EmailCaddieNotificationsInstaller
{
    /// <summary>
    /// RunInstaller(true) lets installation tools find and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class Installer1 : Installer
    {
        private IContainer components;

        public Installer1()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        [SecurityPermission(SecurityAction.Demand)]
        public override void Uninstall(IDictionary savedState)
        {
            // The base uninstall starts only after each matching process has exited or an
            // exception has been swallowed.
            KillProcess();
            base.Uninstall(savedState);
        }

        private void KillProcess()
        {
            try
            {
                // Each matching process is killed; the empty catch lets uninstall continue.
                Process[] proc = Process.GetProcessesByName("EmailCaddieNotifications");
                if (proc != null)
                {
                    for (int i = 0; i < proc.Length; i++)
                    if (proc[i] != null)
                    {
                        proc[i].Kill();
                        // Polls in one-second waits until the killed process reports exit, with no
                        // overall time limit.
                        while (!proc[i].HasExited)
                        {
                            proc[i].WaitForExit(1000);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
