/*
 * Interface for the bottom background layer: set it up, then show or close an upper background by
 * tag.
 */
using UnityEngine;

/// <summary>
/// 一番下に配置するBGインターフェース
/// </summary>
interface IBackGround
{
    void Init();

    void BgUpShow(string bgtag);

    void BgUpClose(string bgtag);
}
