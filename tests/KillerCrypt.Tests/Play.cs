using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using KillerCrypt;
using Microsoft.Xna.Framework.Input;

namespace KillerCrypt.Tests
{
    /// <summary>
    /// Runs the real game frame by frame, with keys held through MonoGame's own keyboard list.
    /// Needs a display (Xvfb in CI).
    /// </summary>
    public sealed class Play : IDisposable
    {
        public readonly PlatformerGame Game;

        static Play()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "KillerCryptTests" + Environment.ProcessId));
        }

        public Play()
        {
            Game = new PlatformerGame();
            Game.RunOneFrame();
        }

        private static List<Keys> HeldKeys
        {
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        public void Hold(Keys key, int frames)
        {
            HeldKeys.Add(key);
            Frames(frames);
            HeldKeys.Remove(key);
            Frames(2);
        }

        public void Press(Keys key)
        {
            Hold(key, 2);
        }

        public GameState State
        {
            get { return Field<GameState>(Game, "gameState"); }
        }

        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public void Dispose()
        {
            HeldKeys.Clear();
            Game.Dispose();
        }
    }
}
