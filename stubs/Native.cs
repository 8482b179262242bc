// Stand-in for the game and its script host: the natives that src/ calls, answered from the
// stand-in's world. Sound, screen effects, music, vehicles and ped settings change nothing here,
// as this world has no sound, screen or vehicles.
using System.Collections.Generic;
using GTA.Math;

namespace GTA.Native
{
    /// <summary>
    /// Members here take the default enum values counting up from 0, unlike the library's Hash,
    /// where each member carries its native's own hash; here Invoke only switches on them.
    /// </summary>
    public enum Hash : ulong
    {
        CLEAR_AREA_OF_VEHICLES,
        CREATE_AMBIENT_PICKUP,
        DOES_ENTITY_EXIST,
        GET_GROUND_Z_FOR_3D_COORD,
        GET_HASH_KEY,
        GET_PLAYER_NAME,
        GET_PLAYER_PED,
        HAS_ANIM_SET_LOADED,
        HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY,
        PLAY_SOUND_FROM_COORD,
        PLAY_SOUND_FRONTEND,
        REQUEST_ANIM_SET,
        SET_PED_MOVEMENT_CLIPSET,
        SET_PED_PATH_AVOID_FIRE,
        SET_PED_VEHICLE_FORCED_SEAT_USAGE,
        TRIGGER_MUSIC_EVENT,
        _START_SCREEN_EFFECT,
        _STOP_SCREEN_EFFECT,
    }

    public class OutputArgument
    {
        internal object Result;

        public T GetResult<T>()
        {
            return (T)Result;
        }
    }

    public static class Function
    {
        private static readonly HashSet<string> animsets = new HashSet<string>();

        public static void Call(Hash hash, params object[] arguments)
        {
            Invoke(hash, arguments);
        }

        public static T Call<T>(Hash hash, params object[] arguments)
        {
            object result = Invoke(hash, arguments);
            return result == null ? default(T) : (T)result;
        }

        private static object Invoke(Hash hash, object[] a)
        {
            switch (hash)
            {
                case Hash.HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY:
                    return World.HasBeenDamagedBy((int)a[0], (int)a[1]);
                case Hash.GET_PLAYER_PED:
                    return World.GetPlayerPed((int)a[0]);
                case Hash.DOES_ENTITY_EXIST:
                    return World.Exists((int)a[0]);
                case Hash.GET_PLAYER_NAME:
                    return World.GetPlayerName((int)a[0]);
                case Hash.GET_HASH_KEY:
                    return HashKey((string)a[0]);
                case Hash.GET_GROUND_Z_FOR_3D_COORD:
                    // The ground is flat at height 0.
                    ((OutputArgument)a[3]).Result = 0f;
                    return true;
                case Hash.REQUEST_ANIM_SET:
                    animsets.Add((string)a[0]);
                    return null;
                case Hash.HAS_ANIM_SET_LOADED:
                    return animsets.Contains((string)a[0]);
                case Hash.CREATE_AMBIENT_PICKUP:
                    World.Pickups.Add(new Pickup((int)a[0], new Vector3((float)a[1], (float)a[2], (float)a[3]), (int)a[5], (int)a[6]));
                    return null;
                // Any other native does nothing and gives null, so Call<T> returns default(T); in
                // the game each native runs.
                default:
                    return null;
            }
        }

        /// <summary>
        /// The game's name hash: Jenkins one-at-a-time over the lower-case name.
        /// </summary>
        internal static int HashKey(string name)
        {
            uint h = 0;
            foreach (char c in name.ToLowerInvariant())
            {
                h += c;
                h += h << 10;
                h ^= h >> 6;
            }
            h += h << 3;
            h ^= h >> 11;
            h += h << 15;
            return unchecked((int)h);
        }
    }
}
