/*
 * Each test starts a match through Game, places the fighters, presses keys and runs frames, then
 * checks that a move's actor appears in MainForm.actors, does its work and leaves the list. Until
 * runs frames one at a time while polling a condition, and the HP checks assume a fighter in HP
 * mode starts at 1000. Every test relies on Game.Match or Game.Title resetting MainForm's static
 * state, because the program is only started once per test run.
 */
using System.Linq;
using Xunit;

namespace AltaZa.Tests
{
    /// <summary>The moves and effects that the first commit named and did not hold, and the reach of Alice's doll laser, in a versus match.</summary>
    public class CharacterTests
    {
        /// <summary>
        /// Reads the value inside the fighter's HP gauge, which exists in HP mode (the last
        /// argument to Game.Match).
        /// </summary>
        static float Hp(Charctor c) { return c.HP.HP; }

        /// <summary>
        /// True while MainForm.actors holds at least one T; the tests treat it turning false as the
        /// moment the actor has ended.
        /// </summary>
        static bool Alive<T>() { return MainForm.actors.OfType<T>().Any(); }

        /// <summary>Frames until the condition holds, at most max; false if it never does.</summary>
        static bool Until(System.Func<bool> condition, int max)
        {
            // The condition is checked before each frame, so a condition that already holds costs
            // no frame; with max 5 it is checked up to six times across five frames.
            for (int i = 0; i < max; i++)
            {
                if (condition()) return true;
                Game.Frames(1);
            }
            return condition();
        }

        /// <summary>A new match, Remilia facing Reimu 80 px away; the move's attack must appear, hit and end.</summary>
        static float RemiliaHits<T>(bool bat, float charge, Item item, System.Windows.Forms.Keys key, int life)
        {
            // Each call starts a fresh match, so both spear throws begin from the same HP and the
            // returned damage can be compared.
            Game.Match("remilia", "reimu", true);
            Charctor remilia = Game.Fighter(0), reimu = Game.Fighter(1);
            Game.Set(remilia, "isBatStyle", bat);
            Game.Set(remilia, "charge", charge);
            Game.Set(remilia, "item", item);
            Game.Place(remilia, 200, 240, 90);
            // Reimu stands 80 px to Remilia's right (200 to 280) and faces back towards her.
            Game.Place(reimu, 280, 240, 270);
            Game.Press(key);
            // The three waits run in order: the attack appears within 5 frames, damage lands
            // within 40, and the actor is gone within life frames.
            Assert.True(Until(() => Alive<T>(), 5), typeof(T).Name + " fired");
            Assert.True(Until(() => Hp(reimu) < 1000, 40), typeof(T).Name + " hit");
            Assert.True(Until(() => !Alive<T>(), life), typeof(T).Name + " ended");
            return 1000 - Hp(reimu);
        }

        [Fact]
        public void RemiliaInBatFormFiresHerChargeAttackAndSkillAndThrowsTheSpearLightAndHeavy()
        {
            // Charge 100 makes A fire the charge shot; that shot ends on its first hit, so 10
            // frames after the hit is enough.
            RemiliaHits<RemiliaChargeAttack>(true, 100, null, Game.A, 10);
            RemiliaHits<RemiliaSkill>(true, 0, null, Game.B, 40);
            var spear = new ItemGungnir("meny", 32, 32, new Microsoft.DirectX.Vector2(), false);
            float light = RemiliaHits<RemiliaSpear>(false, 0, spear, Game.A, 120);
            // The only difference from the light throw is charge 100; the test requires the heavy
            // spear to take more HP.
            float heavy = RemiliaHits<RemiliaSpear>(false, 100, spear, Game.A, 120);
            Assert.True(heavy > light);
        }

        [Fact]
        public void HijiriDashesHerChargeSkillPowersHerUpForItsTimeAndThatAttackHits()
        {
            Game.Match("hijiri", "reimu", true);
            Charctor hijiri = Game.Fighter(0), reimu = Game.Fighter(1);
            Game.Place(hijiri, 150, 240, 90);
            Game.Place(reimu, 400, 400, 0);
            Game.Press(Game.B);
            // Press has already run two frames, so the dash must still be alive at this point.
            var dash = (HijiriSkill)Game.Get(hijiri, "airDash");
            Assert.False(dash.IsDead());
            Game.Frames(10);
            // A start at 150 means she has moved more than 60 px in 10 frames.
            Assert.True(hijiri.PositionX > 210);
            Assert.True(Until(() => dash.IsDead(), 60));
            Game.Frames(5);

            var normal = hijiri.Texture;
            Game.Set(hijiri, "charge", 100f);
            Game.Set(hijiri, "stamina", 100f);
            Game.Press(Game.B);
            // While the charge skill runs she is hidden; she is drawn again once IsNamusan holds,
            // with a different texture.
            Assert.False(hijiri.DrawFlag);
            Assert.True(Until(() => ((Hijiri)hijiri).IsNamusan, 90));
            Assert.True(Until(() => hijiri.DrawFlag, 5));
            Assert.NotSame(normal, hijiri.Texture);

            Game.Frames(20);
            Game.Place(hijiri, 200, 240, 90);
            Game.Place(reimu, 220, 240, 270);
            float hp = Hp(reimu);
            Game.Press(Game.A);
            Assert.True(Until(() => Hp(reimu) < hp, 30));

            // Cutting namusanTime to 1 lets the end of the power-up and the return of the normal
            // texture be checked within 5 frames.
            Game.Set(hijiri, "namusanTime", 1);
            Assert.True(Until(() => !((Hijiri)hijiri).IsNamusan, 5));
            Assert.Same(normal, hijiri.Texture);
        }

        [Fact]
        public void AFighterWhoseHpRunsOutBurstsAndRemiliasBiteLeavesBlood()
        {
            Game.Match("remilia", "reimu", true);
            Charctor remilia = Game.Fighter(0), reimu = Game.Fighter(1);
            Game.Place(remilia, 200, 240, 90);
            Game.Place(reimu, 250, 240, 270);
            Game.Press(Game.B);
            Assert.True(Until(() => Alive<Blood>(), 60), "blood");
            Assert.True(Until(() => !Alive<Blood>(), 60), "blood ends");

            // SetDamage(-2) heals 20 HP in Photosynthesis, so 100 here is 1000 HP, a full gauge.
            reimu.HP.SetDamage(100);
            Assert.True(Until(() => Alive<DeadEffect>(), 5), "burst");
            Assert.True(reimu.IsDead());
            Assert.True(Until(() => !Alive<DeadEffect>(), 60), "burst ends");
        }

        [Fact]
        public void ThePendantActsForItsHolderUntilItsTimeAndTheItemEnds()
        {
            Game.Match("reimu", "marisa");
            Charctor reimu = Game.Fighter(0), marisa = Game.Fighter(1);
            Game.Place(reimu, 200, 240, 90);
            Game.Place(marisa, 400, 400, 0);
            // The pendant item is dropped on Reimu, so picking it up is what spawns the Pendant.
            MainForm.AddReserved(new ItemPendant("meny", 32, 32, reimu.Position, false));
            Assert.True(Until(() => Alive<Pendant>(), 10));
            Assert.IsType<ItemPendant>(reimu.Item);
            Pendant p = MainForm.actors.OfType<Pendant>().First();
            // With Marisa placed on the pendant, she must be knocked off that spot within 10
            // frames.
            Game.Place(marisa, p.PositionX, p.PositionY, 0);
            Assert.True(Until(() => marisa.PositionX != p.PositionX || marisa.PositionY != p.PositionY, 10));

            // 600 held frames is the point at which ItemPendant ends its pendant.
            Game.Set(reimu.Item, "frameCount", 600);
            Assert.True(Until(() => p.IsDead(), 5));
            Assert.True(Until(() => !Alive<Pendant>() && ((Item)Game.Get(reimu, "item") == null || ((Item)Game.Get(reimu, "item")).IsDead()), 60));
        }

        [Fact]
        public void PatchoulisCardGathersLightOnItsCasterAndEnds()
        {
            Game.Match("reimu", "marisa", true);
            Charctor reimu = Game.Fighter(0);
            // SetDamage(50) takes 500 HP; Photosynthesis first heals at its frame 60, within the
            // 70 allowed, and it lasts 300 frames.
            reimu.HP.SetDamage(50);
            float hp = Hp(reimu);
            MainForm.AddReserved(new SpellPatchouli(reimu, 0));
            Assert.True(Until(() => Alive<Photosynthesis>(), 5));
            Assert.True(Until(() => Hp(reimu) > hp, 70));
            Assert.True(Until(() => !Alive<Photosynthesis>(), 300));
        }

        [Fact]
        public void AlicesDollLaserHitsAsFarAsItIsDrawnAndNoFarther()
        {
            Game.Match("alice", "reimu", true);
            Charctor alice = Game.Fighter(0), reimu = Game.Fighter(1);
            Game.Place(alice, 200, 380, 180);
            Game.Press(Game.B);
            Game.Frames(15);
            AliceDoll doll = MainForm.actors.OfType<AliceDoll>().Single();
            // 22 segments of 26: the beam is drawn 572 long, so Reimu 600 away is past its end.
            Game.Place(doll, -80, 240, 90);
            Game.Place(reimu, 520, 240, 270);
            Game.Set(alice, "charge", 100f);
            Game.Press(Game.A);
            // After the beam reports a hit, five frames with unchanged HP show that Reimu was past
            // its end.
            Assert.True(Until(() => Alive<LaserShot>() && MainForm.actors.OfType<LaserShot>().Single().HitFlag, 60));
            Game.Frames(5);
            Assert.Equal(1000, Hp(reimu));
            // At 450 Reimu is 530 px from the doll at -80, inside the 572 px beam.
            Game.Place(reimu, 450, 240, 270);
            Assert.True(Until(() => Hp(reimu) < 1000, 5));
        }

        [Fact]
        public void YamamesNetHoldsTheFighterItCatches()
        {
            Game.Match("yamame", "reimu");
            Charctor yamame = Game.Fighter(0), reimu = Game.Fighter(1);
            Game.Place(yamame, 200, 240, 90);
            Game.Place(reimu, 280, 240, 270);
            Game.Press(Game.B);
            Assert.True(Until(() => reimu.IsOutSideOperation, 40));
            // Left2 is player 2's left key; holding it for 30 frames must not free her from the
            // net.
            Game.Hold(Game.Left2, true);
            Game.Frames(30);
            Game.Hold(Game.Left2, false);
            Assert.True(reimu.IsOutSideOperation);
            Assert.True(Until(() => !reimu.IsOutSideOperation, 60));
        }
    }
}
