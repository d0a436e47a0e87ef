/*
 * Base for scenes: the constructor keeps the owning form and gives each listed player the
 * controller stored under its player number, and subclasses override the four empty hooks.
 */
namespace AltaZa
{
    class SceneOfBase
    {
        protected SCENE myScene;
        public SCENE Scene { get { return myScene; } }

        protected MainForm parent;
        public SceneOfBase(MainForm p)
        {
            parent = p;

            foreach(Player player in MainForm.playerList)
            {
                player.Controller = MainForm.tempController[player.PlayerNumber];
            }
        }

        public virtual void Init()
        { }
        public virtual void Loop()
        { }
        public virtual void Draw()
        { }
        public virtual void CheckKeyState()
        { }
    }
}
