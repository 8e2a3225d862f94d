using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;

// Does the host's part (installutil, Windows Installer):
// InstallHost [/u] ASSEMBLY [NAME=VALUE ...]
class InstallHost
{
	static void Main(string[] args)
	{
		bool uninstall = args[0] == "/u";
		if (uninstall)
			args = args.Skip(1).ToArray();
		foreach (Type type in Assembly.LoadFrom(args[0]).GetExportedTypes())
		{
			var run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
			if (!typeof(Installer).IsAssignableFrom(type) || run == null || !run.RunInstaller)
				continue;
			var installer = (Installer)Activator.CreateInstance(type);
			installer.Context = new InstallContext();
			// Mono's InstallContext(null, args) lowercases the values, so they are set as given.
			foreach (string[] pair in args.Skip(1).Select(arg => arg.Split(new[] { '=' }, 2)))
				installer.Context.Parameters[pair[0]] = pair[1];
			if (uninstall) {
				installer.Uninstall(null);
				continue;
			}
			var state = new Hashtable();
			installer.Install(state);
			installer.Commit(state);
		}
	}
}
