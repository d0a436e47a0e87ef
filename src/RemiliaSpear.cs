namespace AltaZa
{
    /// <summary>
    /// The Gungnir spear thrown by Remilia's attack while she holds the item. It flies and pierces
    /// like the item's own spear, but hits with the damage set by SetBulletData; a heavy throw
    /// flies faster.
    /// </summary>
    class RemiliaSpear : SpearTheGungnir
    {
        public RemiliaSpear(Charctor p, bool isHeavy)
            : base("meny", 1, 1, 28, 42, true, isHeavy ? 20 : 15, p, 0, 0, 1)
        {
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                if (CheckParent(c) == false)
                {
                    if (!c.IsUnvFlag)
                    {
                        // 貫通するので当たるたびにダメージを作り直す
                        EffectDamage e = SearchOfDamageEffect();
                        c.SetEffect(new EffectDamage(e.Damage, e.HitStopTime, e.IsUnrivaled, e.Direction));
                    }
                    GameSystem.AddBlastEffect(_position);
                    c.HitParent = parent;
                }
            }
            else
                base.ColledAction(b);
        }
    }
}
