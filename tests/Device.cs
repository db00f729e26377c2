using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;

namespace Tests
{
    /// <summary>
    /// The game on the device (UnityEngine.Player), loaded in a context of its own so that every
    /// test starts with fresh statics, driven by the same typed lines as the host.
    /// </summary>
    public sealed class Device
    {
        sealed class GameContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                if (name.Name == "UnityEngine" || name.Name == "Plugins" || name.Name == "Game")
                {
                    return LoadFromAssemblyPath(path);
                }
                return null;
            }
        }

        readonly StringWriter output = new StringWriter();
        readonly MethodInfo run;
        readonly PropertyInfo running;

        public string Folder { get; private set; }

        /// <summary>Boots the game with its PlayerPrefs in the given folder, a new one when null.</summary>
        public Device(string folder = null)
        {
            Folder = folder ?? Directory.CreateTempSubdirectory("game").FullName;
            Assembly engine = new GameContext().LoadFromAssemblyName(new AssemblyName("UnityEngine"));
            Type player = engine.GetType("UnityEngine.Player");
            player.GetProperty("Out").SetValue(null, output);
            run = player.GetMethod("Run");
            running = player.GetProperty("Running");
            player.GetMethod("Boot").Invoke(null, new object[] { Folder });
        }

        public bool Running { get { return (bool)running.GetValue(null); } }

        /// <summary>Runs the lines and returns what the device printed meanwhile.</summary>
        public string Run(params string[] lines)
        {
            int start = output.GetStringBuilder().Length;
            foreach (string line in lines)
            {
                run.Invoke(null, new object[] { line });
            }
            return output.GetStringBuilder().ToString(start, output.GetStringBuilder().Length - start);
        }

        public string Output { get { return output.ToString(); } }

        /// <summary>A fresh player logged in and in the lobby.</summary>
        public static Device InLobby(string folder = null)
        {
            Device device = new Device(folder);
            device.Run("gui Login", "frames 90");
            return device;
        }
    }
}
