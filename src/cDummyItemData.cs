/*
 * Item data for cell objects that carries only a display string: every override returns a fixed
 * value, with sort number 0, -1 for the thumbnail and category values, and "No000" for both asset
 * bundle names.
 */
using UnityEngine;
using Samurai.App.Common;

/// <summary>
/// セル用オブジェクト用のアイテムデータ。
/// cItemGetParamとcGetItemParamの関係
/// </summary>
public class cDummyItemData : iItemData
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="name"></param>
    public cDummyItemData(string basename, string name) : base(basename)
    {
        // This name is what IDtoString returns.
        m_DummyIDString = name;
    }

    /// <summary>セル単位で決められる。</summary>
    public override ushort  SortNo { get { return 0; } }

    /// <summary>
    /// サムネイルが存在する範囲
    /// </summary>
    protected override string IDtoString { get { return m_DummyIDString; } }
    string  m_DummyIDString = null;
    protected override string AssetBundleName { get { return string.Format("No{0:000}", 0); } }
    protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", 0); } }
    public override int     ThumbFrac { get { return -1; } }
    public override int     IDtoIntThumb { get { return -1; } }
    public override int     category { get { return -1; } }
    public override int     IDMaxThumb { get { return -1; } }

}
