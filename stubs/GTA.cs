// Stand-in for the game and its script host: the members that src/ calls, a small world of peds
// and pickups behind them, and the host's and the game's side that the example and tests play.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public abstract class Script
    {
        public event KeyEventHandler KeyUp;
        public event EventHandler Tick;

        /// <summary>
        /// Returns at once: the stand-in runs no frames in between.
        /// </summary>
        public static void Wait(int ms)
        {
        }

        // The script host's side: it delivers key presses and a tick each frame.
        public void DeliverKeyUp(Keys key)
        {
            KeyUp?.Invoke(this, new KeyEventArgs(key));
        }

        public void DeliverTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }

    public static class UI
    {
        /// <summary>
        /// The game shows it on screen; here it goes to standard output.
        /// </summary>
        public static void Notify(string message)
        {
            Console.WriteLine(message);
        }
    }

    public enum PedHash : uint
    {
        Zombie01 = 2890614022, // GET_HASH_KEY("u_m_y_zombie_01")
    }

    public struct Model
    {
        public Model(int hash)
        {
            Hash = hash;
        }

        public Model(string name) : this(Function.HashKey(name))
        {
        }

        public Model(PedHash hash) : this(unchecked((int)hash))
        {
        }

        public int Hash { get; }

        public void Request()
        {
        }

        /// <summary>
        /// Requests the model and waits up to timeout ms for it to load. Every model here is
        /// loaded at once.
        /// </summary>
        public bool Request(int timeout)
        {
            Request();
            return true;
        }

        public void MarkAsNoLongerNeeded()
        {
        }

        public static implicit operator Model(PedHash hash)
        {
            return new Model(hash);
        }

        public static bool operator ==(Model left, Model right)
        {
            return left.Hash == right.Hash;
        }

        public static bool operator !=(Model left, Model right)
        {
            return left.Hash != right.Hash;
        }

        public override bool Equals(object obj)
        {
            return obj is Model && ((Model)obj).Hash == Hash;
        }

        public override int GetHashCode()
        {
            return Hash;
        }
    }

    public class Tasks
    {
        internal Ped Target;

        public void FightAgainst(Ped target)
        {
            Target = target;
        }

        public void FightAgainst(Ped target, int duration)
        {
            Target = target;
        }

        public void ClearAllImmediately()
        {
            Target = null;
        }
    }

    public class Ped
    {
        private static int nexthandle = 1;

        internal Ped(int handle, Model model, Vector3 position, bool isplayer)
        {
            Handle = handle;
            Model = model;
            Position = position;
            IsPlayer = isplayer;
        }

        internal Ped(Model model, Vector3 position, bool isplayer) : this(nexthandle++, model, position, isplayer)
        {
        }

        public int Handle { get; }
        public Vector3 Position { get; set; }
        public Model Model { get; }
        public bool IsPlayer { get; }
        public bool IsDead { get; private set; }
        public int Armor { get; set; }
        public bool AlwaysKeepTask { get; set; }
        public Tasks Task { get; } = new Tasks();

        public bool IsInCombat
        {
            get { return !IsDead && Task.Target != null; }
        }

        public bool IsInCombatAgainst(Ped target)
        {
            return IsInCombat && Task.Target == target;
        }

        public void Delete()
        {
            World.Peds.Remove(this);
        }

        public void Kill()
        {
            IsDead = true;
        }
    }

    public class Player
    {
        internal Player(Ped character, string name)
        {
            Character = character;
            Name = name;
        }

        public Ped Character { get; }
        internal string Name { get; }
        public int WantedLevel { get; set; }
    }

    public static class Game
    {
        /// <summary>
        /// The local player, the one in slot 0.
        /// </summary>
        public static Player Player
        {
            get { return World.Slots[0]; }
        }
    }

    public class Pickup
    {
        public Pickup(int type, Vector3 position, int value, int model)
        {
            Type = type;
            Position = position;
            Value = value;
            Model = model;
        }

        public int Type { get; }
        public Vector3 Position { get; }
        public int Value { get; }
        public int Model { get; }
    }

    public static class World
    {
        internal static readonly List<Ped> Peds = new List<Ped>();
        internal static readonly Player[] Slots = new Player[32];
        private static readonly HashSet<Tuple<int, int>> hits = new HashSet<Tuple<int, int>>();
        public static readonly List<Pickup> Pickups = new List<Pickup>();

        public static Ped[] GetNearbyPeds(Ped ped, float radius)
        {
            return Peds.Where(p => p != ped && Distance(p.Position, ped.Position) <= radius).ToArray();
        }

        public static Ped CreatePed(Model model, Vector3 position)
        {
            Ped ped = new Ped(model, position, false);
            Peds.Add(ped);
            return ped;
        }

        // The game's side, played by the example and the tests.
        public static Ped AddPlayer(int slot, string name, Vector3 position)
        {
            Ped ped = new Ped(new Model("player"), position, true);
            Peds.Add(ped);
            Slots[slot] = new Player(ped, name);
            return ped;
        }

        /// <summary>
        /// A shot from shooter that hits and kills victim, recorded as damage by shooter.
        /// </summary>
        public static void Shoot(Ped shooter, Ped victim)
        {
            hits.Add(Tuple.Create(victim.Handle, shooter.Handle));
            victim.Kill();
        }

        /// <summary>
        /// Empties the world, as a new game session would.
        /// </summary>
        public static void Reset()
        {
            Peds.Clear();
            Array.Clear(Slots, 0, Slots.Length);
            hits.Clear();
            Pickups.Clear();
        }

        internal static bool HasBeenDamagedBy(int victim, int attacker)
        {
            return hits.Contains(Tuple.Create(victim, attacker));
        }

        internal static Ped GetPlayerPed(int slot)
        {
            // An empty slot gives a ped that does not exist.
            return Slots[slot] != null ? Slots[slot].Character : new Ped(0, default(Model), default(Vector3), false);
        }

        internal static bool Exists(int handle)
        {
            return Peds.Any(p => p.Handle == handle);
        }

        internal static string GetPlayerName(int slot)
        {
            return Slots[slot].Name;
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            float x = a.X - b.X, y = a.Y - b.Y, z = a.Z - b.Z;
            return (float)System.Math.Sqrt(x * x + y * y + z * z);
        }
    }
}
