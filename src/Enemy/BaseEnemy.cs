/*
 * Base class for enemies: it keeps the players to chase, makes every enemy a friend of the others,
 * maps a facing to an animation row, and reacts to collisions by backing off pillars and boxes,
 * taking hits from damaged non-friends, and picking up items.
 */
using System;
using AltaZa;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
namespace AltaZa.Enemy
{
    class BaseEnemy : Charctor
    {
        protected Player[] players;

        public BaseEnemy(string name, Vector2 pos, MapChip[,] map, Player[] ps)
            : base(name, pos, map)
        {
            players = ps;
            // The friends list is the same object as SingleGameSystem.EnemyList at construction
            // time, so all enemies built after that list is created share it.
            friends = SingleGameSystem.EnemyList;
        }

        protected void SetDirection(DIRECTION dir)
        {
            this._direction = (short)dir;
            // The row is the angle divided by 45; for example, a direction of 90 selects row 2.
            animationPattern = _direction / 45;
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b as UnisonKanakoSuwako.Onbashira != null)
            {
                _position -= _v;
            }
            else if (b as Charctor != null)
            {
                Charctor d = b as Charctor;
                // The other character's damage becomes a damage effect on this enemy and is then
                // zeroed, so that hit is applied once. hitParent records the source.
                if (d.IsDamaged && !this.unvFlag)
                {
                    if(!Friend.Contains(d)
                        &&(d.HitParent == null || !d.HitParent.Equals(this)))
                    {
                        GameSystem.AddBlastEffect(_position);
                        EffectDamage eff = new EffectDamage(d.Damage, 20, true, d.DamageDirection);
                        eff.SetParent(this);
                        effects.Add(eff);
                        d.Damage = 0;
                        hitParent = d;
                    }
                }
            }
            else if (b as Box != null)
            {

                Box bo = b as Box;
                // A box that is moving and is not owned by this enemy pushes nothing. Any other
                // box pushes the enemy back by this frame's velocity.
                if (bo.IsMove() && !bo.Parent.Equals(this))
                {
                    //押せないけどあたり判定あり
                }
                else
                {
                    this._position -= this._v;
                }

            }
            else if (b as Item != null)
            {

                Item i = (Item)b;
                if (i.IsCarry)
                {
                    // Picking up a carried item first calls OverrideItem on the item already held.
                    // The item's sound plays on every item contact, carried or not.
                    if (item != null)
                    {
                        item.OverrideItem();
                    }
                    i.SetParent(this);
                    item = i;
                }
                MainForm.SetOfSound(i.SeName);
            }
        }
    }
}
