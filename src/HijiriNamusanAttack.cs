/*
 * Makes a 16-by-16 shot from the "attack" sheet at the given size, with its damage set through
 * SetBulletData from power and speed.
 */
namespace AltaZa
{
    /// <summary>
    /// 南無三モードの聖の通常攻撃。SetBulletData は呼ばれないので、ダメージは自分で付ける。
    /// </summary>
    class HijiriNamusanAttack : Attack
    {
        public HijiriNamusanAttack(Charctor p, float power, float size, int speed)
            : base("attack", 1, 1, 16, 16, false, 10, p, 5, 8, size)
        {
            SetBulletData(power, true, false, speed, true);
        }
    }
}
