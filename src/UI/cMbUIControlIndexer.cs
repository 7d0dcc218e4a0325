/*
 * Keeps an inspector-edited table mapping names to GameObjects. getGameObject scans m_Index in
 * order and returns the first entry whose name matches, so with duplicate names the earliest wins.
 * The typed getters and label helpers all go through that lookup. An unknown name yields null, or
 * false from the label helpers.
 */
using UnityEngine;
using System;
using Samurai.App;

namespace Samurai.UI
{
  [AddComponentMenu("Samurai/UIControl/Indexer")]
  public class cMbUIControlIndexer : aMbUIControl
  {
    /// <summary>
    /// One table entry; m_dummyText is stored but not read by any method here.
    /// </summary>
    [Serializable]
    public class cIndex
    {
      [SerializeField]
      private string m_name;
      [SerializeField]
      private GameObject m_gameObject;
      [SerializeField]
      private string m_dummyText;

      public string name
      {
        get { return m_name; }
        set { m_name = value; }
      }
      public GameObject gameObject
      {
        get { return m_gameObject; }
        set { m_gameObject = value; }
      }

      public string dummyText
      {
        get { return m_dummyText; }
        set { m_dummyText = value; }
      }
    }

    [SerializeField]
    private cIndex[] m_Index = new cIndex[0];

    public cIndex[] index
    {
      get { return m_Index; }
      set { m_Index = value; }
    }

    public GameObject getGameObject(string name)
    {
      foreach (var i in m_Index)
      {
        if (name == i.name)
        {
          return i.gameObject;
        }
      }
      return null;
    }

    public T getUIController<T>(string name) where T : aMbUIControl
    {
      var go_ = getGameObject(name);
      if (go_ == null)
      {
        return null;
      }

      // Only reached when the name resolved to an object; an unknown name short-circuits to null
      // above.
      return go_.GetSafeComponent<T>();
    }

    public T getComponent<T>(string name) where T : MonoBehaviour
    {
      var go_ = getGameObject(name);
      if (go_ == null)
      {
        return null;
      }

      return go_.GetSafeComponent<T>();
    }

    public bool getUILabelAndSetText(string name, string text)
    {
      var go = getGameObject(name);
      if (go != null)
      {
        // Returns false both when the name is unknown and when the object has no UILabel, so a
        // caller cannot tell the two apart.
        UILabel label = go.GetComponent<UILabel>();
        if (label != null)
        {
          label.text = text;
          return true;
        }
      }
      return false;
    }

    public bool getUILabelAndSetTextID(string name, string str_tID)
    {
      // Resolves the text ID through Text.Get first, then sets the label exactly as
      // getUILabelAndSetText does.
      return getUILabelAndSetText(name, Text.Get(str_tID));
    }
  }
}
