/*
 * Declares the shared enums for game modes, map layout, input codes, weights, teams and scenes,
 * plus DirectXTimer outside the namespace.
 */
using Microsoft.DirectX;

namespace AltaZa
{
    public enum FROMTITLE { 紅魔郷, 妖々夢, 萃夢想, 永夜抄, 花映塚, 風神録, 緋想天, 地霊殿, 星蓮船, 霊夢, 魔理沙, DB, 神霊廟 };
    enum GAMEMODE
    {
        NormalBattleMode,
        SingleBattleMode,
    }
    /// <summary>
    /// The board starts at pixel (110, 80) and spans 13 × 10 chips of 32 × 32, so it covers 416 ×
    /// 320 pixels.
    /// </summary>
    enum Map
    {
        StartX = 110,
        StartY = 80,

        XLength = 13,
        YLength = 10,

        ChipWidth = 32,
        ChipHeight = 32,
    }

    enum PAD
    {
        Up = 100,
        Down,
        Right,
        Left,
    }
    enum TYPE
    {
        Pad1,
        Pad2,
        Pad3,
        Pad4,
        /// <summary>
        /// Value 4 is not used by any member.
        /// </summary>
        KeyBoard = 5,
    }
    enum WEIGHT
    {
        light = 20,
        middle = 40,
        heavy = 60,
    }
    /// <summary>
    /// Red 0, Blue 1, Yellow 2, Green 3 is also the order in which Cursor cycles teams; None is 4.
    /// </summary>
    public enum TEAM
    {
        Red = 0,
        Green = 3,
        Blue = 1,
        Yellow = 2,
        None = 4,
    }
    public enum SCENE
    {
        タイトルシーン,
        メインシーン,
        キャラクター選択シーン,
        シングルキャラクタ選択シーン,
        オプションシーン,
        シングルモードシーン
    }
}

public enum DirectXTimer
{
    Reset,
    Start,
    Stop,
    Advance,
    GetAbsoluteTime,
    GetApplicationTime,
    GetElapsedTime,
}
