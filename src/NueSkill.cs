/*
 * Invisible, non-hitting emitter that fires a random mix of other characters' skill bullets for a
 * short time. Every fifth frame, Update plays a shot sound and picks one of nine bullet kinds with
 * weighted odds. It configures the chosen bullet with SetBulletData and adds it to childList
 * rather than spawning it directly. When frameCount reaches 30 the state becomes Dead, which
 * IsDead reports.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    class NueSkill : Attack
    {
        private enum STATE
        {
            Stay,           //発射遅延.
            Dead			//破棄
        }
        private STATE state;
        public NueSkill(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p,int _time,float range,float scale)
            :base(_name,frameMax,patternMax,width,height,_hasAnime,speed,p,_time,range,scale)
        {
            _rect = new Rectangle(0, 352,imageWitdh, imageHeight);
            type = TYPE.Gun;
            _hitflag = false;
            _drawFlag = false;
            // The emitter is shifted 10 units from the position set by the base, along the
            // direction minus 90 degrees.
            _position += Poler(_direction-90,10);
            state = STATE.Stay;
        }
        public override void Update()
        {
            
                frameCount++;
                if (frameCount % 5 == 0)
                {
                    MainForm.SetOfSound("shot1");
                    Attack at = null;
                    // r ranges from 0 to 29, so out of 30 the odds are: ReimuSkill 6, TewiSkill 4,
                    // EirinSkill 4, ChirnoSkill 4, MinorikoSkill 3, FlanSkill 3, SuwakoSkill 3,
                    // KanakoSkill 2 and YugiSkill 1. For example, r = 20 falls through to
                    // MinorikoSkill, and only r = 29 reaches YugiSkill.
                    int r = randomCore.Next(0, 30);
                    if (r < 6)
                    {
                        at = new ReimuSkill("shot1", 1, 1, 16, 16, false, 6f, parent, 0, 8f, 1f);
                        at.SetBulletData(10, false, false, 5, true);
                    }
                    else if (r < 10)
                    {
                        at = new TewiSkill("shot1", 1, 1, 18, 28, false, 3f, parent, 600, 9f, 1f);
                        at.SetBulletData(12, false, false, 5, true);
                    }
                    else if (r < 14)
                    {
                        at = new EirinSkill("meny", 1, 1, 32, 32, false, 4f, parent, 60, 14f, 1f);
                        at.SetBulletData(5, false, false, 5, true);
                     }
                    else if (r < 18)
                    {
                        at = new ChirnoSkill("yuki",1, 1, 16, 16, false, 5f, parent, 0, 8f, 1f);
                        at.SetBulletData(5, true, true, 5, true);
                    }
                    else if (r < 21)
                    {
                        at = new MinorikoSkill("meny",1, 1, 32, 32, false, 3f, parent, 0, 8f, 1f);
                        at.SetBulletData(10, false, false, 5, true);
                    }
                    else if (r < 24)
                    {
                        // FlanSkill alone also needs Init, given this emitter's position and
                        // direction, before its bullet data is set.
                        at = new FlanSkill("shot1", 1, 1, 18, 18, false, 12f, parent, 60, 6f, 1f);
                        (at as FlanSkill).Init(_position, _direction, parent);
                        at.SetBulletData(5, true, true, 5, true);
                    }
                    else if (r < 27)
                    {
                        at = new SuwakoSkill("meny", 1, 1, 32, 32, false, 4f, parent, 0, 6f, 1f);
                        at.SetBulletData(11, false, false, 20, true);
                    }
                    else if (r < 29)
                    {
                        at = new KanakoSkill("okayu", 1, 1, 20, 38, false, 8f, parent, 10,10f, 1f);
                        at.SetBulletData(20, true, false, 15, true);
                    }
                    else
                    {
                        at = new YugiSkill("meny", 10, 0, 32, 32, false, 2f, parent, 0, 16f, 1f);
                        at.SetBulletData(20, true, false, 15, true);
                    }
                    childList.Add(at);
                }
                // 30 is also a multiple of 5, so a bullet is still fired on the frame the emitter
                // turns Dead. Because the check tests equality, frameCount has to land exactly on
                // 30.
                if (frameCount == 30)
                {
                    state = STATE.Dead;
                }
        }
        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 死ぬときに思わず呼んじゃう。
        /// </summary>
        public override void Death()
        {
            // While disappearFlag is set, the state is not forced to Dead here.
            base.Death();
            if (disappearFlag == false)
            {
                state = STATE.Dead;
            }
        }
    }
}
