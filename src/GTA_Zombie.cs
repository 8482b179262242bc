/*
 * Runs a round-based zombie survival mode inside a game script. Releasing Z gathers the local
 * character and nearby player peds into a new ZombieGame, and each script tick then drives that
 * game until it reports itself inactive. Each GameTick clears other peds and vehicles around the
 * first player, then either sets up the next round from a fixed table or tops up zombies and
 * checks for dead players. Dead zombies credit a kill, may drop cash pickups and count down the
 * kills the round needs; at zero the round ends with a blocking intermission. The first player
 * death ends the game and shows per-player kills and rounds survived.
 */
using System;
using GTA;
using GTA.Native;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using GTA.Math;

namespace GTA_Zombie
{
    /// <summary>
    /// The constructor subscribes the key and tick handlers; nothing else runs until Z is released.
    /// </summary>
    public class GTA_Zombie : Script
    {
        /// <summary>
        /// Null until Z is first released, and replaced by a new game on each later release.
        /// </summary>
        private ZombieGame game;
        /// <summary>
        /// Set by KeyIsUp and cleared by OnTick once the game reports inactive; while it is false
        /// OnTick never touches game, which may still be null.
        /// </summary>
        public bool _zombiegameActive = false;
        public GTA_Zombie()
        {
            KeyUp += KeyIsUp;
            Tick += OnTick;
        }

        /// <summary>
        /// Once GameTick sets GameActive false on a player death, the next tick clears the flag, so
        /// another Z release is needed to play again.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            if (_zombiegameActive)
            {
                if (game.GameActive)
                    game.GameTick();
                else _zombiegameActive = false;
            }
        }

        private void KeyIsUp(object sender, KeyEventArgs e)
        {
            // Each release of Z builds a fresh ZombieGame and replaces the reference, whether or
            // not a game is already running.
            if (e.KeyCode == Keys.Z)
            {
                List<Ped> peds = new List<Ped>();
                // Peds within 2000 units of the local character are scanned, and only those
                // flagged as players join the game.
                List<Ped> nearbyplayers = World.GetNearbyPeds(Game.Player.Character, 2000).ToList();
                // The local character goes first: ClearGameArea centres on players[0], and
                // killcount is indexed in the same order as this list.
                peds.Add(Game.Player.Character);
                foreach (Ped p in nearbyplayers)
                    if(p.IsPlayer)
                        peds.Add(p);
                
                game = new ZombieGame(peds);
                // The flag is set only after game exists, so OnTick never reaches a null game.
                _zombiegameActive = true;
                UI.Notify("Game Initialized");
            }
        }

        /// <summary>
        /// Holds one game's state across ticks: the round counter and flags, the living and dead
        /// zombie lists, the players with a parallel kill count array, and the spawn and loot
        /// settings that InitializeRound rewrites at each round start.
        /// </summary>
        public class ZombieGame
        {
            /// <summary>
            /// Index of the next round to set up. GameTick passes the current value to
            /// InitializeRound and then increments it, so during round index 0 this already holds
            /// 1.
            /// </summary>
            private int currentround;
            private bool gameactive;
            private bool roundactive;
            private int zombiesremaining;
            /// <summary>
            /// Kills still needed to end the round. Only zombie deaths in GameTick lower it, and
            /// UpdateZombiesforRound ends the round once it is no longer above zero.
            /// </summary>
            private int zombiesneededtoprogress;
            /// <summary>
            /// Cap that the living list is topped up to while kills are still needed.
            /// </summary>
            private int zombiesmaxamount;
            /// <summary>
            /// Passed to each new Zombie as its strength.
            /// </summary>
            private int zombiestrength;

            /// <summary>
            /// Zombies move from here to zombiesdead when they die or time out. Dead ones are held
            /// until more than five gather, and then their peds are deleted together.
            /// </summary>
            private List<Zombie> zombiesalive = new List<Zombie>();
            private List<Zombie> zombiesdead = new List<Zombie>();

            private List<Ped> players;
            /// <summary>
            /// One entry per player, at the same index as in players; it is sized once in the
            /// constructor.
            /// </summary>
            private int[] killcount;

            /// <summary>
            /// lootchance, biglootchance and maxlootchance are percentages checked against
            /// random.Next(0, 100), so 0 never passes and 100 always does. lootmultiplier is how
            /// many pickups one successful roll drops.
            /// </summary>
            private int lootmultiplier;
            private int lootchance;
            private int biglootchance;
            private int maxlootchance;

            public int CurrentRound
            {
                get { return currentround; }
                set { currentround = value; }
            }

            public bool GameActive
            {
                get { return gameactive; }
                set { gameactive = value; }
            }

            public bool RoundActive
            {
                get { return roundactive;}
                set {roundactive = value; }
            }

            public List<Zombie> ZombiesAlive
            {
                get { return zombiesalive; }
                set { zombiesalive = value; }
            }

            public List<Zombie> ZombiesDead
            {
                get { return zombiesdead; }
                set { zombiesdead = value; }
            }

            public int ZombiesRemaining 
            {
                get { return zombiesremaining; }
                set { zombiesremaining = value; }
            }

            public int ZombiesNeededToProgress
            {
                get { return zombiesneededtoprogress; }
                set { zombiesneededtoprogress = value; }
            }

            public int ZombiesMaxAmount
            {
                get { return zombiesmaxamount; }
                set { zombiesmaxamount = value; }
            }

            public int ZombieMaxStrength
            {
                get { return zombiestrength; }
                set { zombiestrength = value; }
            }

            // One generator for every roll and pick, the one Zombie picks targets with: Randoms
            // built close together share a time-based seed and would repeat the same roll.
            private static readonly Random random = Zombie.random;

            /// <summary>
            /// Reads the next value of the shared generator, so reads made close together can
            /// pick different players.
            /// </summary>
            private int RandomPlayerIndex
            {
                // Returns 0 to players.Count - 1. The list built by KeyIsUp always holds at least
                // the local character.
                get
                {
                    return random.Next(0, players.Count);
                }
            }

            public List<Ped> Players
            {
                get { return players; }
                set {players = value; }
            }

            public int[] KillCount
            {
                get { return killcount; }
                set { killcount = value; }
            }

            public int LootMultiplier
            {
                get { return lootmultiplier; }
                set { lootmultiplier = value; }
            }

            public int LootChance
            {
                get { return lootchance; }
                set { lootchance = value; }
            }

            public int BigLootChance
            {
                get { return biglootchance; }
                set { biglootchance = value; }
            }

            public int MaxLootChance
            {
                get { return maxlootchance; }
                set { maxlootchance = value; }
            }

            /// <summary>
            /// currentround and roundactive keep their defaults of 0 and false, so the first
            /// GameTick sets up round index 0.
            /// </summary>
            public ZombieGame(List<Ped> players)
            {
                this.players = players;
                killcount = new int[players.Count];
                gameactive = true;
            }

            /// <summary>
            /// Called once per script tick by OnTick. The area is cleared and the wanted level
            /// reset first. Then either a round is set up, or zombies are topped up and players
            /// checked. Only after that are zombies swept for deaths and timeouts.
            /// </summary>
            public void GameTick()
            {
                if (gameactive)
                {
                    ClearGameArea();
                    Game.Player.WantedLevel = 0;
                    // InitializeRound gets the value before the increment: with currentround at 0
                    // it sets up round 0 and leaves currentround at 1.
                    if (!roundactive)
                        InitializeRound(currentround++);
                    else
                    {
                        UpdateZombiesforRound();
                        UpdatePlayers();
                    }

                    // The list is edited while it is walked. Each removal steps i back, so the
                    // element that moves into slot i is not skipped.
                    for (int i = 0; i < zombiesalive.Count; i++)
                    {
                        Zombie zomb = zombiesalive[i];
                        if (zomb.Ped.IsDead)
                        {
                            // Credit goes to the first player in list order whom the native
                            // reports as having damaged this zombie, which need not be the player
                            // who killed it. If no player matches, no kill is counted.
                            Ped killer = players.Find((item) => { return Function.Call<bool>(Hash.HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY, zomb.Ped.Handle, item.Handle); });
                            if (killer != null)
                                killcount[players.IndexOf(killer)]++;

                            // Up to three independent rolls, each taken only if the one before
                            // failed. With round 0 values (15, 5, 0), the first tier drops 15% of
                            // the time and a case worth 3000 to 9999 drops 85% x 5% = 4.25% of the
                            // time. The third roll can never pass.
                            if (random.Next(0, 100) < lootchance)
                            {
                                for (int j = 0; j < lootmultiplier; j++)
                                    DropCash(zomb.Ped.Position, "prop_ld_wallet_pickup");
                            }
                            else if(random.Next(0, 100) < biglootchance)
                            {
                                for (int j = 0; j < lootmultiplier; j++)
                                    DropCashVariable(zomb.Ped.Position, random.Next(3000, 10000));
                            }
                            else if (random.Next(0, 100) < maxlootchance)
                            {
                                for (int j = 0; j < lootmultiplier; j++)
                                    DropCashVariable(zomb.Ped.Position, random.Next(10000, 40000));
                            }

                            zombiesdead.Add(zomb);
                            zombiesalive.RemoveAt(i--);
                            // Only deaths count toward progress; a zombie removed by the timeout
                            // below does not.
                            zombiesneededtoprogress--;
                            continue;
                        }

                        // A zombie that has lived through more than 1700 sweeps is deleted without
                        // a kill credit or loot. The next tick's top-up replaces it.
                        if (zomb.TickCount > 1700)
                        {
                            zomb.Ped.Delete();
                            zombiesdead.Add(zomb);
                            zombiesalive.RemoveAt(i--);
                            continue;
                        }

                        zomb.TickCount++;
                        // A zombie not in combat has its tasks cleared and is set on a randomly
                        // chosen player. The choice is made again on every tick it is out of
                        // combat.
                        if (!zomb.Ped.IsInCombat)
                        {
                            zomb.Ped.Task.ClearAllImmediately();
                            zomb.Ped.Task.FightAgainst(players[RandomPlayerIndex]);
                        }
                    }

                    // Once more than five dead zombies are held, the script pauses two seconds,
                    // deletes all their peds and empties the list. With five or fewer, the bodies
                    // stay in the world.
                    if (zombiesdead.Count > 5)
                    {
                        Wait(2000);
                        foreach (Zombie z in zombiesdead)
                            z.Ped.Delete();
                        zombiesdead.Clear();
                    }
                }
            }

            /// <summary>
            /// Blocks the script for about sectimeout seconds, with one Wait(1000) per step. With
            /// 20 it notifies only for 9 down to 1, and it plays both sounds each second at the
            /// position the player stood on when it began.
            /// </summary>
            private void RoundIntermission(int sectimeout)
            {
                Vector3 playerpos = Game.Player.Character.Position;

                UI.Notify("Intermission");
                for (int i = sectimeout; i > 0; i--)
                {
                    if (i < 10) UI.Notify(string.Format("Round starting in: {0}", i));
                    Function.Call(Hash.PLAY_SOUND_FROM_COORD, -1, "SINGLE_BLIP_FROM_BOAT", playerpos.X, playerpos.Y, playerpos.Z, "ABIGAIL_SONAR_SOUNDSET", 0, 0, 0);
                    Function.Call(Hash.PLAY_SOUND_FROM_COORD, -1, "sonar_pulse", playerpos.X, playerpos.Y, playerpos.Z, "docks_heist_finale_2a_sounds", 0, 0, 0);
                    Wait(1000);
                }
            }

            /// <summary>
            /// Runs every tick. It deletes each non-player ped within 1000 units of players[0]
            /// whose model is not Zombie01, then clears vehicles in the same radius.
            /// </summary>
            private void ClearGameArea()
            { 
                Ped playerped = players[0];
                Ped[] nearbyped = World.GetNearbyPeds(playerped, 1000f);
                for(int i = 0; i < nearbyped.Length; i++)
                {
                    Ped cped = nearbyped[i];
                    if(!cped.IsPlayer && cped.Model != PedHash.Zombie01)
                        cped.Delete();
                }
                Function.Call(Hash.CLEAR_AREA_OF_VEHICLES, playerped.Position.X, playerped.Position.Y, playerped.Position.Z, 1000f, 0, 0, 0, 0, 0);
            }

            /// <summary>
            /// The first dead player found ends the game for everyone, and break stops the scan so
            /// the end sequence runs only once.
            /// </summary>
            private void UpdatePlayers()
            {
                foreach (Ped player in players)
                    if (player.IsDead)
                    {
                        UI.Notify("Game Over");
                        // Zombie peds within 2000 units are removed and tracked ones killed, then
                        // the script waits 8.3 seconds before showing results.
                        KillAllZombies(2000);
                        Wait(8300);
                        Function.Call(Hash._STOP_SCREEN_EFFECT, "DrugsTrevorClownsFightIn", 1, false);
                        // Walks player indices 0 to 31 and shows stats only for existing player
                        // peds that are in this game's list. Rounds survived is currentround - 1,
                        // so dying in the first round, with currentround at 1, shows 0.
                        for(int i = 0; i < 32; i++)
                        {
                            Ped p = Function.Call<Ped>(Hash.GET_PLAYER_PED, i);
                            if(Function.Call<bool>(Hash.DOES_ENTITY_EXIST, p.Handle))
                            {
                                Ped listedplayer = players.Find((item) => { return item.Handle == p.Handle; });
                                if (listedplayer != null)
                                {
                                    string name = Function.Call<string>(Hash.GET_PLAYER_NAME, i);
                                    UI.Notify(string.Format("- {0} -\nKills: {1}\nRounds Survived: {2}", name, killcount[players.IndexOf(listedplayer)], currentround - 1));
                                }
                            }
                        }

                        // Later GameTick calls do nothing, but the rest of the current call still
                        // sweeps the zombie list.
                        roundactive = false;
                        gameactive = false;
                        break;
                    }
            }

            private void UpdateZombiesforRound()
            {
                // Spawning is skipped only when the living count is strictly above the max. At or
                // below the max it tops the list up to zombiesmaxamount; zombies that died this
                // tick still count until the loop in GameTick removes them.
                if (zombiesalive.Count > zombiesmaxamount) return;

                // Spawning continues while kills are still needed. Each new zombie appears near a
                // separately chosen random player.
                if (zombiesneededtoprogress > 0)
                {
                    for (int i = zombiesalive.Count; i < zombiesmaxamount; i++)
                        zombiesalive.Add(CreateZombie(players[RandomPlayerIndex].Position.Around(20), zombiestrength));
                }
                else
                {
                    // Round end: roundactive goes false so the next GameTick calls
                    // InitializeRound. That call comes only after the remaining zombies are
                    // killed, the list cleared, the round effect stopped and the 20-second
                    // intermission has blocked.
                    roundactive = false;
                    Wait(1000);
                    KillAllZombies(2000);
                    // With the list empty, the next round's first top-up spawns a full
                    // zombiesmaxamount.
                    zombiesalive.Clear();

                    Function.Call(Hash._STOP_SCREEN_EFFECT, "DrugsTrevorClownsFightIn", 1, false);
                    Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "MP_WAVE_COMPLETE", "HUD_FRONTEND_DEFAULT_SOUNDSET", 1);

                    RoundIntermission(20);
                }
            }

            /// <summary>
            /// Sets the spawn cap, kills needed, zombie strength and loot settings from a fixed
            /// table keyed by round index 0 to 30; any other index takes the default case. Across
            /// the table the cap grows from 5 to 15, kills needed from 10 to 65, strength from 50
            /// to 180 and the multiplier from 2 to 12.
            /// </summary>
            private void InitializeRound(int round)
            {
                switch (round)
                {
                    case 0:
                        {
                            zombiesmaxamount = 5;
                            zombiesneededtoprogress = 10;
                            zombiestrength = 50;

                            lootmultiplier = 2;
                            lootchance = 15;
                            biglootchance = 5;
                            maxlootchance = 0;
                            break;
                        }
                    case 1:
                        {
                            zombiesmaxamount = 7;
                            zombiesneededtoprogress = 12;
                            zombiestrength = 57;

                            lootmultiplier = 2;
                            lootchance = 15;
                            biglootchance = 5;
                            maxlootchance = 0;
                            break;
                        }
                    case 2:
                        {
                            zombiesmaxamount = 8;
                            zombiesneededtoprogress = 15;
                            zombiestrength = 65;

                            lootmultiplier = 2;
                            lootchance = 15;
                            biglootchance = 5;
                            maxlootchance = 5;
                            break;
                        }
                    case 3:
                        {
                            zombiesmaxamount = 9;
                            zombiesneededtoprogress = 17;
                            zombiestrength = 70;

                            lootmultiplier = 4;
                            lootchance = 15;
                            biglootchance = 5;
                            maxlootchance = 5;
                            break;
                        }
                    case 4:
                        {
                            zombiesmaxamount = 9;
                            zombiesneededtoprogress = 20;
                            zombiestrength = 74;

                            lootmultiplier = 4;
                            lootchance = 20;
                            biglootchance = 10;
                            maxlootchance = 5;
                            break;
                        }
                    case 5:
                        {
                            zombiesmaxamount = 9;
                            zombiesneededtoprogress = 21;
                            zombiestrength = 78;

                            lootmultiplier = 4;
                            lootchance = 20;
                            biglootchance = 10;
                            maxlootchance = 5;
                            break;
                        }
                    case 6:
                        {
                            zombiesmaxamount = 10;
                            zombiesneededtoprogress = 24;
                            zombiestrength = 84;

                            lootmultiplier = 4;
                            lootchance = 20;
                            biglootchance = 10;
                            maxlootchance = 5;
                            break;
                        }
                    case 7:
                        {
                            zombiesmaxamount = 10;
                            zombiesneededtoprogress = 26;
                            zombiestrength = 87;

                            lootmultiplier = 6;
                            lootchance = 20;
                            biglootchance = 15;
                            maxlootchance = 5;
                            break;
                        }
                    case 8:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 29;
                            zombiestrength = 93;

                            lootmultiplier = 6;
                            lootchance = 25;
                            biglootchance = 15;
                            maxlootchance = 5;
                            break;
                        }
                    case 9:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 32;
                            zombiestrength = 97;

                            lootmultiplier = 6;
                            lootchance = 25;
                            biglootchance = 15;
                            maxlootchance = 10;
                            break;
                        }
                    case 10:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 35;
                            zombiestrength = 110;

                            lootmultiplier = 7;
                            lootchance = 25;
                            biglootchance = 15;
                            maxlootchance = 15;
                            break;
                        }
                    case 11:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 36;
                            zombiestrength = 114;

                            lootmultiplier = 7;
                            lootchance = 30;
                            biglootchance = 20;
                            maxlootchance = 15;
                            break;
                        }
                    case 12:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 36;
                            zombiestrength = 118;

                            lootmultiplier = 7;
                            lootchance = 35;
                            biglootchance = 20;
                            maxlootchance = 15;
                            break;
                        }
                    case 13:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 38;
                            zombiestrength = 123;

                            lootmultiplier = 7;
                            lootchance = 40;
                            biglootchance = 20;
                            maxlootchance = 15;
                            break;
                        }
                    case 14:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 41;
                            zombiestrength = 127;

                            lootmultiplier = 7;
                            lootchance = 40;
                            biglootchance = 20;
                            maxlootchance = 15;
                            break;
                        }
                    case 15:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 44;
                            zombiestrength = 132;

                            lootmultiplier = 8;
                            lootchance = 40;
                            biglootchance = 30;
                            maxlootchance = 20;
                            break;
                        }
                    case 16:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 45;
                            zombiestrength = 136;

                            lootmultiplier = 8;
                            lootchance = 40;
                            biglootchance = 30;
                            maxlootchance = 20;
                            break;
                        }
                    case 17:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 48;
                            zombiestrength = 139;

                            lootmultiplier = 8;
                            lootchance = 40;
                            biglootchance = 30;
                            maxlootchance = 20;
                            break;
                        }
                    case 18:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 52;
                            zombiestrength = 142;

                            lootmultiplier = 8;
                            lootchance = 40;
                            biglootchance = 30;
                            maxlootchance = 20;
                            break;
                        }
                    case 19:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 54;
                            zombiestrength = 146;

                            lootmultiplier = 8;
                            lootchance = 50;
                            biglootchance = 35;
                            maxlootchance = 20;
                            break;
                        }
                    case 20:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 56;
                            zombiestrength = 147;

                            lootmultiplier = 9;
                            lootchance = 50;
                            biglootchance = 35;
                            maxlootchance = 25;
                            break;
                        }
                    case 21:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 56;
                            zombiestrength = 150;

                            lootmultiplier = 9;
                            lootchance = 50;
                            biglootchance = 35;
                            maxlootchance = 25;
                            break;
                        }
                    case 22:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 56;
                            zombiestrength = 153;

                            lootmultiplier = 9;
                            lootchance = 50;
                            biglootchance = 35;
                            maxlootchance = 25;
                            break;
                        }
                    case 23:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 57;
                            zombiestrength = 157;

                            lootmultiplier = 11;
                            lootchance = 50;
                            biglootchance = 40;
                            maxlootchance = 25;
                            break;
                        }
                    case 24:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 57;
                            zombiestrength = 159;

                            lootmultiplier = 11;
                            lootchance = 50;
                            biglootchance = 40;
                            maxlootchance = 30;
                            break;
                        }
                    case 25:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 60;
                            zombiestrength = 163;

                            lootmultiplier = 11;
                            lootchance = 50;
                            biglootchance = 45;
                            maxlootchance = 30;
                            break;
                        }
                    case 26:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 63;
                            zombiestrength = 166;

                            lootmultiplier = 11;
                            lootchance = 50;
                            biglootchance = 45;
                            maxlootchance = 30;
                            break;
                        }
                    case 27:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 64;
                            zombiestrength = 169;

                            lootmultiplier = 12;
                            lootchance = 50;
                            biglootchance = 45;
                            maxlootchance = 30;
                            break;
                        }
                    case 28:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 64;
                            zombiestrength = 172;

                            lootmultiplier = 12;
                            lootchance = 50;
                            biglootchance = 50;
                            maxlootchance = 30;
                            break;
                        }
                    case 29:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 65;
                            zombiestrength = 175;

                            lootmultiplier = 12;
                            lootchance = 50;
                            biglootchance = 50;
                            maxlootchance = 40;
                            break;
                        }
                    case 30:
                        {
                            zombiesmaxamount = 15;
                            zombiesneededtoprogress = 65;
                            zombiestrength = 180;

                            lootmultiplier = 12;
                            lootchance = 50;
                            biglootchance = 50;
                            maxlootchance = 50;
                            break;
                        }
                    // Index 31 and beyond: five zombies at strength 50 with 69 kills needed, and a
                    // lower first-tier loot chance than round 0.
                    default:
                        {
                            zombiesmaxamount = 5;
                            zombiesneededtoprogress = 69;
                            zombiestrength = 50;

                            lootmultiplier = 2;
                            lootchance = 10;
                            biglootchance = 5;
                            maxlootchance = 0;
                            break;
                        }
                }
                // The round is shown as round + 1 in Roman numerals, so index 0 reads I.
                // ToRomanNumeral throws for values above 3999.
                UI.Notify(string.Format("Round {0}", Util.ToRomanNumeral(round + 1)));
                // This effect stays on until the round-end or game-over path stops it.
                Function.Call(Hash._START_SCREEN_EFFECT, "DrugsTrevorClownsFightIn", 0, false);
                Function.Call(Hash.TRIGGER_MUSIC_EVENT, "RAMPAGE_1_OS");
                // Set last, so the next GameTick tops up zombies instead of setting up the round
                // again.
                roundactive = true;
            }

            /// <summary>
            /// Builds a Zombie at pos with the given strength and hands it the full player list
            /// through StartAttack before returning it.
            /// </summary>
            public Zombie CreateZombie(Vector3 pos, int strength)
            {
                Zombie z = new Zombie(pos, strength);
                z.StartAttack(players);
                return z;
            }

            /// <summary>
            /// Two passes. The first deletes each Zombie01 ped within radius of the local
            /// character, tracked or not. The second calls Kill on each ped still in zombiesalive.
            /// Neither pass removes entries from zombiesalive.
            /// </summary>
            public void KillAllZombies(int radius)
            {
                Ped[] nearby = World.GetNearbyPeds(Game.Player.Character, radius);
                foreach (Ped p in nearby)
                    if (p.Model == PedHash.Zombie01) p.Delete();
                foreach (Zombie z in zombiesalive)
                    z.Ped.Kill();
            }
        }

        /// <summary>
        /// Creates one ambient money pickup of value 2000 at pos. With a prop name, that model's
        /// hash is used as the pickup model; with null, 1 is passed in that slot instead.
        /// </summary>
        public static void DropCash(Vector3 pos, string prop = null)
        {
            int pickuphash = Function.Call<int>(Hash.GET_HASH_KEY, "PICKUP_MONEY_SECURITY_CASE");
            if (prop != null)
            {
                Model model = new Model(prop);
                // Waits up to a second for the model to load, so the pickup is not made without it.
                model.Request(1000);
                Function.Call(Hash.CREATE_AMBIENT_PICKUP, pickuphash, pos.X, pos.Y, pos.Z, 0, 2000, model.Hash, 0, 1);
            }
            else
                Function.Call(Hash.CREATE_AMBIENT_PICKUP, pickuphash, pos.X, pos.Y, pos.Z, 0, 2000, 1, 0, 1);
        }

        /// <summary>
        /// Creates one money case pickup worth amount at pos. The model is requested first and
        /// marked as no longer needed once the pickup has been created.
        /// </summary>
        public static void DropCashVariable(Vector3 pos, int amount)
        {
            Model propmodel = new Model(289396019);
            propmodel.Request(1000);
            int pickuphash = Function.Call<int>(Hash.GET_HASH_KEY, "PICKUP_MONEY_CASE");
            Function.Call(Hash.CREATE_AMBIENT_PICKUP, pickuphash, pos.X, pos.Y, pos.Z, 0, amount, propmodel.Hash, 0, 1);
            propmodel.MarkAsNoLongerNeeded();
        }
    }
}
