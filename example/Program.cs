// Does the script host's part on the stand-in in stubs/: creates the script, delivers the Z key
// and the ticks, and plays the players' shots between ticks.
using System;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;

namespace GTA_Zombie.Example
{
    public static class Program
    {
        public static void Main()
        {
            Ped alice = World.AddPlayer(0, "Alice", new Vector3(0, 0, 0));
            Ped bob = World.AddPlayer(1, "Bob", new Vector3(100, 0, 0));
            World.CreatePed(new Model("a_m_y_hipster_01"), new Vector3(10, 10, 0));
            World.AddPlayer(2, "Carol", new Vector3(3000, 0, 0));

            GTA_Zombie script = new GTA_Zombie();
            script.DeliverKeyUp(Keys.Z);

            // Ticks until a round has ended and its standing zombies are gone, shooting every
            // standing zombie after each tick, as Alice or Bob in turn, and the last of each wave
            // with no player's shot. A shot wave leaves none standing for the tick that credits it;
            // two such ticks in a row mean the round has ended.
            int tick = 0, kills = 0, emptyticks = 0;
            Ped[] standing;
            do
            {
                script.DeliverTick();
                tick++;
                standing = World.GetNearbyPeds(alice, 2000).Where(p => p.Model == PedHash.Zombie01 && !p.IsDead).ToArray();
                if (standing.Length > 0)
                    Console.WriteLine("tick {0}: {1} zombies standing", tick, standing.Length);
                for (int i = 0; i < standing.Length; i++)
                {
                    if (i == standing.Length - 1) standing[i].Kill();
                    else World.Shoot(i % 2 == 0 ? alice : bob, standing[i]);
                    kills++;
                }
                emptyticks = standing.Length > 0 ? 0 : emptyticks + 1;
            } while (kills == 0 || emptyticks < 2);

            script.DeliverTick();
            alice.Kill();
            while (script._zombiegameActive)
                script.DeliverTick();

            foreach (Pickup pickup in World.Pickups)
                Console.WriteLine("pickup: type {0}, value {1}", pickup.Type, pickup.Value);
        }
    }
}
