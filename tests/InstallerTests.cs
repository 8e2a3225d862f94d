using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class InstallerTests
{
	static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "EmailCaddie" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "EmailCaddieInstaller.InstallState"), "");
		return dir;
	}

	static void Commit(string dir)
	{
		var installer = new EmailCaddieInstaller.Installer1();
		installer.Context = new InstallContext();
		installer.Context.Parameters["DIR"] = dir + "/\\";
		installer.Commit(new Hashtable());
	}

	static void Uninstall()
	{
		var installer = new EmailCaddieNotificationsInstaller.Installer1();
		installer.Context = new InstallContext();
		installer.Uninstall(null);
	}

	[Fact]
	public void CommitStartsSetupQuietlyAndDeletesInstallState()
	{
		string dir = NewFolder();
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "emailcaddieSetup.msi"), Path.Combine(dir, "emailcaddieSetup.msi"));
		Commit(dir);
		string log = Path.Combine(dir, "emailcaddieSetup.msi.log");
		for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).EndsWith("\n")); i++)
			Thread.Sleep(100);
		Assert.Equal("/qn\n", File.ReadAllText(log));
		Assert.False(File.Exists(Path.Combine(dir, "EmailCaddieInstaller.InstallState")));
	}

	[Fact]
	public void CommitWithoutSetupRunsNothingAndDeletesInstallState()
	{
		string dir = NewFolder();
		Commit(dir);
		Assert.Empty(Directory.GetFileSystemEntries(dir));
	}

	[Fact]
	public void UninstallStopsRunningNotifications()
	{
		string program = Path.Combine(NewFolder(), "EmailCaddieNotifications");
		File.Copy("/bin/sleep", program);
		Process running = Process.Start(program, "600");
		Uninstall();
		Assert.True(running.HasExited);
	}

	[Fact]
	public void UninstallWithNoneRunningReturns()
	{
		Uninstall();
	}
}
