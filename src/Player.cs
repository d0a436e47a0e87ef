/*
 * A record for one player slot: its number, a team derived from that number, a joined flag, the
 * chosen character name, a win count, a controller and the Charctor it drives. Enemies read that
 * Charctor through Target. The constructor marks the player controllable and assigns the team;
 * CharaName and SetCharaName write the same field.
 */
namespace AltaZa
{
    /// <summary>
    /// プレイヤーを管理するクラス
    /// </summary>
    public class Player
    {


        /// <summary>
        /// プレイヤーが操る対象
        /// </summary>
        public Charctor Target;
        /// <summary>
        /// プレイヤーのナンバー
        /// </summary>
        private int playerNumber;



        /// <summary>
        /// 操作可能なときにTrue
        /// </summary>
        private bool isControll;

        /// <summary>
        /// ゲームに参加しているかどうか
        /// </summary>
        private bool isJoin;
        /// <summary>
        /// Read-only; the constructor sets it true and nothing in this class changes it afterward.
        /// </summary>
        public bool IsControll
        {
            get { return isControll; }
        }

        /// <summary>
        /// 選んだキャラクター
        /// </summary>
        private string charaName;
        /// <summary>
        /// Shares its field with SetCharaName, so whichever writes last decides the name.
        /// </summary>
        public string CharaName
        {
            get { return charaName; }
            set { charaName = value; }
        }

        /// <summary>
        /// プレイヤーがコンボで使用するGameController
        /// </summary>
        public GameController Controller;

        /// <summary>
        /// ゲームに参加してるか
        /// </summary>
        public bool IsJoin
        {
            get { return isJoin; }
            set { isJoin = value; }
        }

        /// <summary>
        /// プレイヤーナンバー
        /// </summary>
        public int PlayerNumber
        {
            get { return playerNumber; }
        }

        /// <summary>
        /// Win回数のプロパティ
        /// </summary>
        private int winCount;
        /// <summary>
        /// A plain counter with a public setter; this class never changes it.
        /// </summary>
        public int WinCount
        {
            get { return this.winCount; }
            set { this.winCount = value; }
        }


        /// <summary>
        /// チームの名前
        /// </summary>
        private TEAM team;

        public TEAM Team
        {
            get { return this.team; }
            set { this.team = value; }
        }

        /// <summary>
        /// プレイヤー番号からチームを決める
        /// </summary>
        public Player(int number)
        {

            playerNumber = number;
            isControll = true;
            // Numbers 0 to 3 map to Red, Blue, Yellow and Green. Any other number leaves team at
            // default(TEAM).
            switch (number)
            {
                case 0:
                    this.team = TEAM.Red;
                    break;
                case 1:
                    this.team = TEAM.Blue;
                    break;
                case 2:
                    this.team = TEAM.Yellow;
                    break;
                case 3:
                    this.team = TEAM.Green;
                    break;
            }
        }

        /// <summary>
        /// キャラクターを確定する
        /// </summary>
        /// <param name="s">キャラクターの名前</param>
        public void SetCharaName(string s)
        {
            // Does the same as the CharaName setter.
            this.charaName = s;
        }
    }
}
