/*
 * Custom install action that, on commit, silently runs emailcaddieSetup.msi from the DIR install
 * directory, reports a nonzero exit code, then deletes EmailCaddieInstaller.InstallState there;
 * every failure is shown in a message box rather than rethrown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Diagnostics;

namespace EmailCaddieInstaller
{
	[RunInstaller(true)]
	public class Installer1 : Installer
	{
		private IContainer components;
		
		public Installer1()
		{
			InitializeComponent();
		}
		
		[SecurityPermission(SecurityAction.Demand)]
		public override void Commit(IDictionary savedState)
		{
			string installerPath = "";
			string argPath = "";
			
			try {
				argPath = Context.Parameters["DIR"];
				// Drops DIR's final character before appending the package name; a null DIR throws
				// here and lands in the outer catch.
				installerPath = argPath.Remove(argPath.Length - 1);
				installerPath += "emailcaddieSetup.msi";
				Process p = new Process();
				p.StartInfo.FileName = "msiexec";
				
				if(File.Exists(installerPath))
				{
					p = Process.Start(@installerPath, "/qn");
					p.WaitForExit();
					if(p.ExitCode != 0)
					{
						MessageBox.Show(installerPath + " exited with code " + p.ExitCode);
					}
				}
				p.Dispose();
			
				try {
					String localpath = Context.Parameters["DIR"];
					// Keeps DIR up to its last backslash; File.Delete does nothing when the state
					// file is absent.
					localpath = localpath.Substring(0, localpath.LastIndexOf('\\'));					
					File.Delete(Path.Combine(localpath,"EmailCaddieInstaller.InstallState"));
				}
				catch(Exception ex) {
					MessageBox.Show(ex.Message);
				}
			}
			catch(Exception e) {
				MessageBox.Show(e.Message);
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
