/*
 * Spawns one zombie ped on the ground beneath a given point, gives it armor equal to a strength
 * value and a drunk movement clipset, then sets it fighting a ped picked at random from a supplied
 * list. The constructor does all the spawning, so creating an instance puts the ped in the world
 * at once. StartAttack has to come after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Native;
using GTA.Math;

namespace GTA_Zombie
{
    public class Zombie : List<Ped>
    {
        private Ped ped;
        private Vector3 position;
        /// <summary>
        /// Starts at 0; nothing here changes it, only the TickCount setter.
        /// </summary>
        private int tickcount;
        private int strength;
        // Shared, as Randoms built in the same tick share a time-based seed and pick alike.
        // ZombieGame rolls from it too.
        internal static readonly Random random = new Random();

        public Ped Ped
        {
            get { return ped; }
            set { ped = value; }
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public int TickCount
        {
            get { return tickcount; }
            set { tickcount = value; }
        }

        public int Strength
        {
            get { return strength; }
            set { strength = value; }
        }

        public Zombie(Vector3 position, int strength)
        {
            this.tickcount = 0;
            this.strength = strength;
            this.position = position;
            // The position field keeps the given point, not the ground-snapped point where the ped
            // actually spawns.
            ped = CreateZombie(position, strength);
        }

        private Ped CreateZombie(Vector3 pos, int strength)
        {
            OutputArgument groundz = new OutputArgument();

            // The ground height replaces pos.Z, so (10, 20, 100) over ground at 30 spawns the ped
            // at (10, 20, 30).
            Function.Call(Hash.GET_GROUND_Z_FOR_3D_COORD, pos.X, pos.Y, pos.Z, groundz);

            Ped p = World.CreatePed(PedHash.Zombie01, new Vector3(pos.X, pos.Y, groundz.GetResult<float>()));

            // Strength is used directly as armor points.
            p.Armor = strength;

            if (!Function.Call<bool>(Hash.HAS_ANIM_SET_LOADED, "move_m@drunk@verydrunk"))
            {
                Function.Call(Hash.REQUEST_ANIM_SET, "move_m@drunk@verydrunk");
                // The set loads asynchronously; the clipset below needs it in memory.
                while (!Function.Call<bool>(Hash.HAS_ANIM_SET_LOADED, "move_m@drunk@verydrunk"))
                    Script.Wait(0);
            }
            Function.Call(Hash.SET_PED_MOVEMENT_CLIPSET, p.Handle, "move_m@drunk@verydrunk", 1048576000);
            Function.Call(Hash.SET_PED_VEHICLE_FORCED_SEAT_USAGE, p.Handle, true);
            Function.Call(Hash.SET_PED_PATH_AVOID_FIRE, p.Handle, true);
            return p;
        }

        public void StartAttack(List<Ped> players)
        {
            Ped p = GetRandomPlayer(players);
            ped.Task.FightAgainst(p, 100000);
            // Keeps the ped on the fight task so other events don't make it drop the task.
            ped.AlwaysKeepTask = true;
        }

        private Ped GetRandomPlayer(List<Ped> peds)
        {
            // Next excludes its upper bound, so indices run from 0 to Count-1. An empty list
            // yields 0, and indexing it throws ArgumentOutOfRangeException.
            return peds[random.Next(0, peds.Count)];
        }

    }
}
