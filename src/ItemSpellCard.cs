/*
 * A non-carried spell card that acts as soon as it has a holder. It picks one of nine spells at
 * random and queues it. It then records the spell name with GameSystem and destroys itself. Update
 * first calls the base Update, then calls Play in HadParent or Play. ColledAction handles a
 * Charctor touching the card in HadParent: it makes that character the parent and switches to
 * Play.
 */
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// スペルカードアイテム
    /// </summary>
    class ItemSpellCard:Item
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="pos"></param>
        /// <param name="hasAnime"></param>
        public ItemSpellCard(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            _rect = new Rectangle(64,272,imageWitdh, imageHeight);

            isCarry = false;

            seName = "spell";
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            base.Update();
            switch (state)
            {               

                case STATE.HadParent:
                    Play();
                    break;

                case STATE.Play:
                    Play();
                    break;

                case STATE.Stay:
                    break;


            }
        }

        protected override void Play()
        {
            // Next(9) gives 0 to 8, one value per named case below, so each of the nine spells is
            // equally likely.
            int i = BaseCharactor.randomCore.Next(9);
            Spell s;
            string name = "";


            switch (i)
            {

                case 0:
                    s = new SpellRumia(parent, 0);
                    name = "rumia";
                    break;
                case 1:
                    // Kaguya's spell is built with the fixed value 485, while Rumia, Satori and
                    // Patchouli get 0.
                    s = new SpellKaguya(parent, 485);
                    name = "kaguya";
                    break;
                case 2:
                    // Kisume's spell gets a random value from 100 to 299 along with the holder's
                    // map.
                    s = new SpellKisume(parent, BaseCharactor.randomCore.Next(100, 300),parent.Map);
                    name = "kisume";
                    break;

                case 3:
                    // Wriggle's spell gets a random value from 60 to 299.
                    s = new SpellWriggle(parent, BaseCharactor.randomCore.Next(60, 300));
                    name = "wriggle";
                    break;

                case 4:
                    s = new SpellKomachi(parent,10);
                    name = "komachi";
                    break;
                case 5:
                    s = new SpellSatori(parent,0);
                    name = "satori";
                    break;
                case 6:
                    s = new SpellPatchouli(parent,0);
                    name = "patchouli";
                    break;
                case 7:
                    s = new SpellKogasa(parent, 360);
                    name = "kogasa";
                    break;
                case 8:
                    s = new SpellMomiji(parent, 600);
                    name = "momiji";
                    break;
                default:
                    s = null;
                    break;

            }

            // Only a spell that was created is queued, but the name is recorded in either case.
            if (s != null)
            {
                MainForm.AddReserved(s);
            }

            GameSystem.AddSpellCard(name);
            // Destract runs within the same Play call, so one card yields one spell.
            Destract();
        }

        /// <summary>
        /// Destract only forwards to the base method.
        /// </summary>
        protected override void Destract()
        {
            base.Destract();
        }

        public override void ColledAction(BaseCharactor b)
        {
            base.ColledAction(b);



            //プレイヤーが当たった場合だけ
            if (b is Charctor)
            {
                // Only a Charctor contact in HadParent counts; SetParent replaces the holder with
                // that character, and the spell is chosen on the next Update through Play.
                if (state == STATE.HadParent)
                {
                    SetParent((b as Charctor));
                    state = STATE.Play;
                }
            }
        }
    }
}
