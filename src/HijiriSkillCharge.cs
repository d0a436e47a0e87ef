/*
 * Plays a charge animation at the holder's position. Once the last frame has shown, it switches
 * the holder into Namusan mode unless that mode is already on. A fall ends it early, before any
 * switch.
 */
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 聖のチャージスキル。隠れた聖の所で11コマのアニメーションを流し、終わると聖を南無三モードにする。
    /// time は南無三モードの長さとして SetOfNamusan に渡す。
    /// </summary>
    class HijiriSkillCharge : Attack
    {
        public HijiriSkillCharge(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            // Placed once on the holder; this Update never moves it afterwards.
            _position = parent.Position;
            theta = 0;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            type = TYPE.None;
            _hitflag = false;
            // 終わるまで聖には当たらない。戻すのは Hijiri.ChargeSkill
            parent.HitFlag = false;
        }

        public override void Update()
        {
            frameCount++;
            // 5フレームごとに1コマ進め、最後のコマの後で変身する
            if (frameCount % 5 == 0)
            {
                animationFrame++;
                // Starting from frame 0 with 11 frames, the switch comes at frameCount 55, when
                // animationFrame reaches 11.
                if (animationFrame < animationFrameMax)
                {
                    _rect.X = imageWitdh * animationFrame;
                }
                else
                {
                    Hijiri h = parent as Hijiri;
                    // 南無三モード中にもう一度入れると絵が元に戻ってしまうので、その時は延ばさない
                    if (!h.IsNamusan)
                        h.SetOfNamusan(time);
                    Death();
                }
            }
            // Checked every frame, so a fall can end the charge before the switch happens.
            if (parent.IsFall)
                Death();
        }
    }
}
