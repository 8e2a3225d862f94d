/*
 * Tests two installers by calling Commit and Uninstall directly with a hand-built InstallContext.
 * Each test works in a fresh temp folder seeded with an empty InstallState file, which Commit
 * receives as its DIR parameter. Commit's checks rest on the setup copied in from the test output
 * folder.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using Xunit;

public class InstallerTests
{
	static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "EmailCaddie" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		// An empty marker, so the tests can check that Commit deletes it.
		File.WriteAllText(Path.Combine(dir, "EmailCaddieInstaller.InstallState"), "");
		return dir;
	}

	static string CopySetup(string dir)
	{
		string setup = Path.Combine(dir, "emailcaddieSetup.msi");
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "emailcaddieSetup.msi"), setup);
		return setup;
	}

	static void Commit(string dir)
	{
		var installer = new EmailCaddieInstaller.Installer1();
		installer.Context = new InstallContext();
		// The folder is passed with a trailing forward slash and backslash appended.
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
		CopySetup(dir);
		Commit(dir);
		// The copied setup leaves a log beside itself, which shows that it was started with /qn.
		Assert.Equal("/qn\n", File.ReadAllText(Path.Combine(dir, "emailcaddieSetup.msi.log")));
		Assert.False(File.Exists(Path.Combine(dir, "EmailCaddieInstaller.InstallState")));
	}

	[Fact]
	public void CommitReportsFailedSetup()
	{
		string dir = NewFolder();
		File.WriteAllText(CopySetup(dir), "#!/bin/sh\nexit 1618\n");
		// Without a display the message box throws.
		Assert.ThrowsAny<Exception>(() => Commit(dir));
	}

	[Fact]
	public void CommitWithoutSetupRunsNothingAndDeletesInstallState()
	{
		string dir = NewFolder();
		Commit(dir);
		// An empty folder shows that the InstallState file went and nothing new was written.
		Assert.Empty(Directory.GetFileSystemEntries(dir));
	}

	[Fact]
	public void UninstallStopsRunningNotifications()
	{
		string program = Path.Combine(NewFolder(), "EmailCaddieNotifications");
		// A copy of sleep gives a process with the notifications program's name, and HasExited is
		// read right after Uninstall returns.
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
