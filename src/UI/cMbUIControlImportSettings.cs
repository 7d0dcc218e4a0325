/*
 * Stores three serialized per-object flags, exposed as read/write properties, with no behaviour of
 * its own. The tooltips describe them as opting the object out of atlas and coordinate
 * auto-assignment on re-import, and as marking a hand-added object.
 */
using UnityEngine;

namespace Samurai.UI
{
  [AddComponentMenu("Samurai/UIControl/Import Settings")]
  public class cMbUIControlImportSettings : aMbUIControl
  {
    [Header("再インポートに関する設定")]
    [Tooltip("Atlasの自動割り当てを行わない")]
    [SerializeField]
    private bool m_AtlasAutoAssignDisabled = false;

    [SerializeField]
    [Tooltip("座標情報の自動割り当てを行わない")]
    private bool m_CoordAutoAssignDisabled = false;

    /// <summary>
    /// The tooltip's reconnection on re-import is not done in this class; here the value is only
    /// stored.
    /// </summary>
    [Tooltip("Importerを利用せずに任意追加したGameObjectである\n" +
             "(再インポート時に、同名の親GameObjectが存在する場合は自動的に再接続される)")]
    [SerializeField]
    private bool m_UniqueGameObject = false;

    public bool AtlasAutoAssignDisabled
    {
      get { return m_AtlasAutoAssignDisabled; }
      set { m_AtlasAutoAssignDisabled = value; }
    }

    public bool CoordAutoAssignDisabled
    {
      get { return m_CoordAutoAssignDisabled; }
      set { m_CoordAutoAssignDisabled = value; }
    }

    public bool UniqueGameObject
    {
      get { return m_UniqueGameObject; }
      set { m_UniqueGameObject = value; }
    }
  }
}
