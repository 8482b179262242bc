using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Xunit;

// The stand-in's world and standard output are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GTA_Zombie.Tests
{
    public class GameTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can restore whatever console writer was in place before this test
        /// redirected it.
        /// </summary>
        private readonly TextWriter stdout = Console.Out;
        private readonly StringWriter output = new StringWriter();
        private readonly Ped alice;
        private readonly Ped bob;

        public GameTests()
        {
            // Must run first because World is static: peds, slots, hits and pickups from an
            // earlier test would otherwise remain. The ped handle counter is not reset, so handles
            // keep growing from test to test.
            World.Reset();
            alice = World.AddPlayer(0, "Alice", new Vector3(0, 0, 0));
            bob = World.AddPlayer(1, "Bob", new Vector3(100, 0, 0));
            Console.SetOut(output);
        }

        public void Dispose()
        {
            Console.SetOut(stdout);
        }

        private string Output
        {
            get { return output.ToString(); }
        }

        private string[] Lines
        {
            // Contains and Equal on this array match whole entries. Messages are therefore
            // compared one by one, not as substrings.
            get { return Output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries); }
        }

        /// <summary>
        /// A game of Alice and Bob after two ticks: round I has begun and its first wave is out.
        /// </summary>
        private GTA_Zombie.ZombieGame StartedGame()
        {
            GTA_Zombie.ZombieGame game = new GTA_Zombie.ZombieGame(new List<Ped> { alice, bob });
            game.GameTick();
            game.GameTick();
            return game;
        }

        private static bool Exists(Ped ped)
        {
            return Function.Call<bool>(Hash.DOES_ENTITY_EXIST, ped.Handle);
        }

        private bool FightsAPlayer(Zombie zombie)
        {
            return zombie.Ped.IsInCombatAgainst(alice) || zombie.Ped.IsInCombatAgainst(bob);
        }

        private static List<Ped> Peds(List<Zombie> zombies)
        {
            return zombies.Select(z => z.Ped).ToList();
        }

        [Fact]
        public void ZKeyStartsAGameWithThePlayersNearTheLocalPlayer()
        {
            // Carol is 3000 units from Alice and the bystander about 14, so the test separates a
            // distant player from a nearby non-player.
            Ped carol = World.AddPlayer(2, "Carol", new Vector3(3000, 0, 0));
            Ped bystander = World.CreatePed(new Model("a_m_y_hipster_01"), new Vector3(10, 10, 0));
            GTA_Zombie script = new GTA_Zombie();

            // Any key other than Z must leave the game inactive and print nothing.
            script.DeliverKeyUp(Keys.X);
            Assert.False(script._zombiegameActive);
            Assert.Equal("", Output);

            script.DeliverKeyUp(Keys.Z);
            Assert.True(script._zombiegameActive);
            Assert.Equal(new[] { "Game Initialized" }, Lines);

            // Neither the far player's death nor the bystander's ends the game: they did not join.
            carol.Kill();
            bystander.Kill();
            script.DeliverTick();
            script.DeliverTick();
            Assert.DoesNotContain("Game Over", Lines);

            // Alice's death, unlike Carol's, ends the game at the next tick, and the summary names
            // only the players who joined.
            alice.Kill();
            script.DeliverTick();
            Assert.Contains("Game Over", Lines);
            Assert.Contains("- Alice -", Output);
            Assert.Contains("- Bob -", Output);
            Assert.DoesNotContain("- Carol -", Output);
        }

        [Fact]
        public void TheSpawnedWaveStaysWhileOtherPedsAreCleared()
        {
            GTA_Zombie.ZombieGame game = StartedGame();
            List<Zombie> wave = game.ZombiesAlive.ToList();
            Assert.Equal(5, wave.Count);
            // 50 is round I's ZombieMaxStrength, which the test expects as each zombie's armor.
            Assert.All(wave, z => Assert.Equal(50, z.Ped.Armor));
            Assert.All(wave, z => Assert.True(FightsAPlayer(z)));

            // A non-zombie ped and a wanted level of 3 let the next two ticks be checked for
            // clearing both.
            Ped bystander = World.CreatePed(new Model("a_m_y_hipster_01"), new Vector3(900, 0, 0));
            Game.Player.WantedLevel = 3;
            game.GameTick();
            game.GameTick();

            // Exists checks by handle, so this shows the clearing that removed the bystander left
            // the wave in the world.
            Assert.All(wave, z => Assert.True(Exists(z.Ped)));
            // The wave is kept at its maximum of five: no second batch joins.
            Assert.Equal(5, game.ZombiesAlive.Count);
            Assert.False(Exists(bystander));
            Assert.Equal(0, Game.Player.WantedLevel);
        }

        [Fact]
        public void ARoundTakesItsSettingsFromItsRowOfTheTable()
        {
            GTA_Zombie.ZombieGame game = new GTA_Zombie.ZombieGame(new List<Ped> { alice, bob });
            game.GameTick();
            Assert.Equal(new[] { "Round I" }, Lines);
            // These are round I's row: at most 5 zombies at once, 10 kills to progress and 50
            // strength.
            Assert.Equal((5, 10, 50), (game.ZombiesMaxAmount, game.ZombiesNeededToProgress, game.ZombieMaxStrength));

            // With CurrentRound at 5 and RoundActive false, the next tick starts round VI without
            // playing rounds II to V.
            game.CurrentRound = 5;
            game.RoundActive = false;
            game.GameTick();
            Assert.Equal("Round VI", Lines.Last());
            Assert.Equal((9, 21, 78), (game.ZombiesMaxAmount, game.ZombiesNeededToProgress, game.ZombieMaxStrength));

            game.CurrentRound = 31;
            game.RoundActive = false;
            game.GameTick();
            Assert.Equal("Round XXXII", Lines.Last());
            // For round XXXII the test expects round I's amount and strength again, while the
            // kills needed rise to 69.
            Assert.Equal((5, 69, 50), (game.ZombiesMaxAmount, game.ZombiesNeededToProgress, game.ZombieMaxStrength));
        }

        [Fact]
        public void AKillGoesToTheFirstListedPlayerWhoDamagedTheZombie()
        {
            GTA_Zombie.ZombieGame game = StartedGame();
            Zombie shotbyboth = game.ZombiesAlive[0];
            Zombie unhit = game.ZombiesAlive[1];
            // Bob shoots first, yet the kill is expected to go to Alice, who comes first in the
            // list given to ZombieGame.
            World.Shoot(bob, shotbyboth.Ped);
            World.Shoot(alice, shotbyboth.Ped);
            // Killed with no damager, this zombie is credited to no player.
            unhit.Ped.Kill();

            game.GameTick();

            Assert.Equal(new[] { 1, 0 }, game.KillCount);
            // 10 minus 2: the unhit zombie still counts toward progress.
            Assert.Equal(8, game.ZombiesNeededToProgress);
            Assert.Equal(new[] { shotbyboth.Ped, unhit.Ped }, Peds(game.ZombiesDead));
            Assert.DoesNotContain(shotbyboth.Ped, Peds(game.ZombiesAlive));
            Assert.DoesNotContain(unhit.Ped, Peds(game.ZombiesAlive));
        }

        [Fact]
        public void CashDropsAsMoneyPickups()
        {
            Vector3 position = new Vector3(1, 2, 3);
            GTA_Zombie.DropCash(position, "prop_ld_wallet_pickup");
            GTA_Zombie.DropCash(position);
            GTA_Zombie.DropCashVariable(position, 4321);

            int securitycase = Function.Call<int>(Hash.GET_HASH_KEY, "PICKUP_MONEY_SECURITY_CASE");
            int moneycase = Function.Call<int>(Hash.GET_HASH_KEY, "PICKUP_MONEY_CASE");
            // The first two calls are expected to give 2000 in a security case, with the given
            // model or 1. The variable drop gives its amount in a money case.
            Assert.Equal(new[] { (securitycase, 2000, new Model("prop_ld_wallet_pickup").Hash), (securitycase, 2000, 1), (moneycase, 4321, 289396019) },
                World.Pickups.Select(p => (p.Type, p.Value, p.Model)));
            Assert.All(World.Pickups, p => Assert.Equal((1f, 2f, 3f), (p.Position.X, p.Position.Y, p.Position.Z)));
        }

        [Fact]
        public void ARoundEndsOnceItsKillsAreMetAndTheNextOneFollows()
        {
            GTA_Zombie.ZombieGame game = StartedGame();
            // Each tick tops the wave up to five before crediting the ones shot: shooting all but
            // one standing zombie, up to the kills still needed, five ticks reach 0.
            for (int i = 0; i < 5; i++)
            {
                // Skip(1) leaves one zombie standing, and Take caps the shots at the kills still
                // needed. With 10, 6 and 2 needed, 4, 4 and 2 are shot, reaching 0 on the third
                // tick.
                foreach (Zombie z in game.ZombiesAlive.Skip(1).Take(game.ZombiesNeededToProgress))
                    World.Shoot(alice, z.Ped);
                game.GameTick();
            }
            Assert.Equal(0, game.ZombiesNeededToProgress);
            List<Ped> standing = Peds(game.ZombiesAlive);
            Assert.NotEmpty(standing);

            game.GameTick();
            Assert.False(game.RoundActive);
            Assert.Empty(game.ZombiesAlive);
            Assert.All(standing, p => Assert.True(p.IsDead));
            string[] countdown = Enumerable.Range(1, 9).Reverse().Select(i => "Round starting in: " + i).ToArray();
            Assert.Equal(new[] { "Intermission" }.Concat(countdown), Lines.Skip(Lines.Length - 10));

            // The next tick starts round II with its row: 7, 12 and 57.
            game.GameTick();
            Assert.Equal("Round II", Lines.Last());
            Assert.Equal((7, 12, 57), (game.ZombiesMaxAmount, game.ZombiesNeededToProgress, game.ZombieMaxStrength));
        }

        [Fact]
        public void TheGameEndsWithASummaryWhenAPlayerDies()
        {
            GTA_Zombie script = new GTA_Zombie();
            script.DeliverKeyUp(Keys.Z);
            // After two ticks the wave is out. Bob shoots the first zombie found within 2000 units
            // of Alice, and the third tick credits that kill to him.
            script.DeliverTick();
            script.DeliverTick();
            World.Shoot(bob, World.GetNearbyPeds(alice, 2000).First(p => p.Model == PedHash.Zombie01));
            script.DeliverTick();

            // Bob is not the local player, yet his death also ends the game.
            bob.Kill();
            script.DeliverTick();
            Assert.Contains("Game Over", Lines);
            // The summary holds bare \n breaks inside one message, so it is matched against Output
            // rather than Lines.
            Assert.Contains("- Alice -\nKills: 0\nRounds Survived: 0", Output);
            Assert.Contains("- Bob -\nKills: 1\nRounds Survived: 0", Output);

            // Captured so the two later ticks can be shown to print nothing once the game is over.
            string printed = Output;
            script.DeliverTick();
            script.DeliverTick();
            Assert.False(script._zombiegameActive);
            Assert.Equal(printed, Output);
        }

        [Fact]
        public void UpkeepRemovesStaleZombiesSendsIdleOnesBackAndClearsCorpses()
        {
            GTA_Zombie.ZombieGame game = StartedGame();
            Zombie stale = game.ZombiesAlive[0];
            Zombie old = game.ZombiesAlive[1];
            Zombie idle = game.ZombiesAlive[2];
            // 1701 is expected to get the zombie deleted and 1700 to keep it, so the cut-off lies
            // between them. The removal costs no kill and no progress.
            stale.TickCount = 1701;
            old.TickCount = 1700;
            // Clearing its task leaves the zombie idle; the next tick is expected to set it
            // fighting a player again.
            idle.Ped.Task.ClearAllImmediately();

            game.GameTick();
            Assert.False(Exists(stale.Ped));
            Assert.DoesNotContain(stale.Ped, Peds(game.ZombiesAlive));
            Assert.Contains(old.Ped, Peds(game.ZombiesAlive));
            Assert.Equal(10, game.ZombiesNeededToProgress);
            Assert.Equal(new[] { 0, 0 }, game.KillCount);
            Assert.True(FightsAPlayer(idle));

            // With the stale one, five lie dead and stay; the sixth clears them all.
            List<Ped> corpses = Peds(game.ZombiesAlive);
            corpses.Take(4).ToList().ForEach(p => p.Kill());
            game.GameTick();
            Assert.Equal(5, game.ZombiesDead.Count);
            Assert.All(corpses.Take(4), p => Assert.True(Exists(p)));

            corpses.Add(game.ZombiesAlive[0].Ped);
            corpses[4].Kill();
            // This tick is expected to delete every dead zombie at once and to empty ZombiesDead.
            game.GameTick();
            Assert.Empty(game.ZombiesDead);
            Assert.All(corpses, p => Assert.False(Exists(p)));
        }

        [Fact]
        public void RomanNumeralsUseSubtractivePairs()
        {
            Assert.Equal("XIV", Util.ToRomanNumeral(14));
            Assert.Equal("CDXLIV", Util.ToRomanNumeral(444));
            Assert.Equal("MCMXCIV", Util.ToRomanNumeral(1994));
            Assert.Equal("MMMCMXCIX", Util.ToRomanNumeral(3999));
            // The accepted range is 0 to 3999; 0 gives an empty string, and values on either side
            // of the range throw.
            Assert.Equal("", Util.ToRomanNumeral(0));
            Assert.Throws<ArgumentOutOfRangeException>(() => Util.ToRomanNumeral(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => Util.ToRomanNumeral(4000));
        }
    }
}
