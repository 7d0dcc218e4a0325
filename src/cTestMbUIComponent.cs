using System.Collections;
using UnityEngine;
using Samurai.UI;


public class cTestMbUIComponent : MonoBehaviour
{
	[SerializeField] private cMbUIVirtualGrid m_Grid;
	[SerializeField] private cMbUIVirtualGridItem m_BaseItem;
	
	public void Awake()
	{
		{
			for(int i=0; i<10; ++i)
			{
				cMbUIVirtualGridItem item = Object.Instantiate<cMbUIVirtualGridItem>(m_BaseItem);
				
				GameObject obj = item.gameObject;
				Samurai.CSTransform.SetParent(obj,m_Grid.gameObject);
				
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale= Vector3.one;
				obj.SetActive(true);
				cTestMbUIComponentListItem listitem = obj.GetComponent<cTestMbUIComponentListItem>();
				
				cMbUIVirtualGridItem.CallBackOnChange onchange =
				delegate(ArrayList list, int index) {
					listitem.OnChangeParam(list,index);
					listitem.ChangeNum(50+ index * 3);
				};
				
				item.OnChangeParam = onchange;
				item.OnClear = (cMbUIVirtualGridItem.CallBackOnClear)listitem.OnClear;
				
				m_Grid.AddItem(item);
			}
			
			ArrayList data = new ArrayList();
			
			for(int i = 0;i < 100; ++i)
			{
				cTestMbUIComponentListItem.Param param = new cTestMbUIComponentListItem.Param();
				param.Text = "テスト" + (i+10);
				data.Add(param);
			}
			m_Grid.SetParam(data);
		}
	}
}
