/*
 * Wraps one PlatformerGame for each test: the constructor resets the game's static save state and
 * runs a frame, and the helpers run frames, hold keys, load test levels and move the player.
 * Private game state is read by reflection through Field. Keys go into Keyboard's static key list,
 * which is shared, so Dispose empties it for the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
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
            // On Linux, .NET takes LocalApplicationData from XDG_DATA_HOME, so storage folders
            // opened after this go to a temporary folder named for this process instead of the
            // user's data folder. The static constructor sets it once, before the first Play is
            // made.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "KillerCryptTests" + Environment.ProcessId));
        }

        public Play()
        {
            // A new process starts with no save data read and the storage selector not yet asked.
            typeof(PlatformerGame).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(PlatformerGame).GetField("GameSaveRequested", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // The game is built only after the reset, and one frame is run so it has set itself up
            // before a test acts on it.
            Game = new PlatformerGame();
            Game.RunOneFrame();
        }

        private static List<Keys> HeldKeys
        {
            // The tests treat the keys in this private static list of Keyboard as held. Because
            // the list is static, it outlives any one Play.
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        public void Until(Func<bool> condition, int maxFrames, string what = "")
        {
            // The condition is checked before each frame, so a condition that is already true runs
            // no frame. With maxFrames 60 it is checked after 0 to 60 frames, 61 times in all, and
            // the 61st false check throws, with the message led by what.
            for (int i = 0; !condition(); i++)
            {
                if (i == maxFrames)
                {
                    throw new TimeoutException(what + ": the game did not get there in " + maxFrames + " frames.");
                }
                Game.RunOneFrame();
            }
        }

        public void KeyDown(Keys key)
        {
            HeldKeys.Add(key);
        }

        public void KeyUp(Keys key)
        {
            // Remove drops only one entry, so a key put down twice stays held after a single
            // KeyUp.
            HeldKeys.Remove(key);
        }

        public void Hold(Keys key, int frames)
        {
            KeyDown(key);
            Frames(frames);
            KeyUp(key);
            // Two frames after the release let the game see the key up before the next input.
            Frames(2);
        }

        /// <summary>Holds the key until the condition holds.</summary>
        public void HoldUntil(Keys key, Func<bool> condition, int maxFrames)
        {
            KeyDown(key);
            try
            {
                Until(condition, maxFrames);
            }
            finally
            {
                // Released in finally, so a timeout does not leave the key held.
                KeyUp(key);
            }
        }

        /// <summary>Starts New Game past the intro, as the title screen's New Game does, and waits for play.</summary>
        public void StartNewGame()
        {
            // Going straight to LoadingScreen skips the title menu and the intro. Play is awaited
            // for up to 200 frames, then two more frames run.
            Game.ChangeState(GameState.LoadingScreen);
            Until(() => State == GameState.PlayGame, 200);
            Frames(2);
        }

        /// <summary>
        /// Builds the test levels Levels/{name}.csv with Levels/{name}.xml as their metadata, as
        /// PlatformerGame.LoadLevel does, and moves the player into the first.
        /// </summary>
        public Level LoadTestLevel(params string[] names)
        {
            StartNewGame();
            Level first = null;
            foreach (string name in names)
            {
                LevelMetaData metaData;
                using (Stream file = File.OpenRead(Path.Combine("Levels", name + ".xml")))
                {
                    metaData = (LevelMetaData)new XmlSerializer(typeof(LevelMetaData)).Deserialize(file);
                }
                // Each level is built with the game's own services, level content and graphics
                // device manager, and the same player for every name.
                Level level = new Level(Game.Services, "Test", "Crypt", Path.Combine("Levels", name + ".csv"), metaData,
                    Game.LevelContent, Field<GraphicsDeviceManager>(Game, "graphics"), Player);
                // Registering the level under its LevelIdentifier lets ChangeToLevel and entrances
                // find it; an identifier that is already present is replaced.
                Field<Dictionary<string, Level>>(Game, "currLevelSet")[metaData.LevelIdentifier] = level;
                // The first name becomes the starting level. With no names, first stays null and
                // the ChangeToLevel call below throws.
                first = first ?? level;
            }
            Level.ChangeToLevel(first.LevelIdentifier);
            Frames(2);
            // The player is reset to the first level's Start after the change, so it does not keep
            // the position it had before.
            Player.Reset(first.Start);
            return first;
        }

        /// <summary>Puts the player on the floor of the given cell.</summary>
        public void PlaceOn(int x, int y)
        {
            // The bottom centre of a cell is where the player's Position, its feet, belongs; two
            // frames then let it settle.
            Player.Position = Level.GetBounds(x, y).GetBottomCenter();
            Frames(2);
        }

        public Level Level
        {
            get { return Field<Level>(Game, "currLevel"); }
        }

        public Player Player
        {
            get { return Field<Player>(Game, "player"); }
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
            // Walks up the base types because GetField on a derived type does not return private
            // fields declared on a base class. This is how, for example, waitTime is read from an
            // enemy whatever class declares it.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            // A name found on no type throws MissingFieldException; a field of another type than T
            // fails at the cast instead.
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public void Dispose()
        {
            // The key list is static and outlives the game, so it is emptied before the next Play.
            HeldKeys.Clear();
            Game.Dispose();
        }
    }
}
