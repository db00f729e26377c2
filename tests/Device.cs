using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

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
        readonly Assembly engine;
        readonly Assembly game;
        readonly PropertyInfo running;

        public string Folder { get; private set; }

        /// <summary>Boots the game with its PlayerPrefs in the given folder, a new one when null.</summary>
        public Device(string folder = null)
        {
            Folder = folder ?? Directory.CreateTempSubdirectory("game").FullName;
            GameContext context = new GameContext();
            engine = context.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
            game = context.LoadFromAssemblyName(new AssemblyName("Game"));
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

        /// <summary>From the lobby, the mode's battle played to its result screen: tutorials closed
        /// as they come, a tap in each perfect-start window and on the spur gauge and, when strike is
        /// set, a strike as soon as the attack is ready; a null mode starts from the waiting room;
        /// boost false leaves the perfect-start window untapped. Returns what was printed.</summary>
        public string PlayBattle(bool strike, string mode = "hero_battle_btn", bool boost = true)
        {
            int start = output.GetStringBuilder().Length;
            if (mode != null)
            {
                Run("click challenge_btn", "click " + mode, "frames 60");
            }
            Run("click match_state_btn");
            bool boosted = false;
            bool spurred = false;
            bool struck = false;
            for (int i = 0; i < 2000; ++i)
            {
                string screen = Run("frames 5", "show");
                if (screen.Contains("ui_battle_result_win"))
                {
                    break;
                }
                if (screen.Contains("tutorial_close_button"))
                {
                    Run("click tutorial_close_button");
                }
                else if (screen.Contains("[ready_1]") && !boosted)
                {
                    if (boost)
                    {
                        Run("frames 12", "tap");
                    }
                    boosted = true;
                    spurred = false;
                    struck = false;
                }
                else if (screen.Contains("ui_battle_spur_gauge") && !spurred)
                {
                    Run("frames 20", "tap");
                    spurred = true;
                }
                else if (screen.Contains("knight01(Clone): anim_empire_knight_attack_ready") && strike && !struck)
                {
                    Run("tap");
                    struck = true;
                }
                else if (screen.Contains("knight01(Clone): anim_empire_knight_aim_fadeout"))
                {
                    boosted = false;
                }
            }
            return output.GetStringBuilder().ToString(start, output.GetStringBuilder().Length - start);
        }

        /// <summary>A static member of one of the game's types, read in the game's context.</summary>
        public object Static(string type, string member)
        {
            Type t = engine.GetType(type) ?? game.GetType(type);
            return t.GetProperty(member, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
        }

        /// <summary>A fresh player logged in and in the lobby.</summary>
        public static Device InLobby(string folder = null)
        {
            Device device = new Device(folder);
            device.Run("gui Login", "frames 90");
            return device;
        }
    }
}
