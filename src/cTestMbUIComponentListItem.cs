using System.Collections;
using UnityEngine;

public class cTestMbUIComponentListItem : MonoBehaviour
{
	[SerializeField] private UILabel m_Label;
	public class Param
	{
		public string Text;
		public int Num;
	}
	public void OnChangeParam(ArrayList data, int index)
	{
		Param param = (Param)data[index];
		m_Label.text = param.Text + "てけと";
	}
	
	public void ChangeNum(int num)
	{
		m_Label.color = new Color(num/255f,255f,255f,255f);
	}
	
	public void OnClear()
	{
		m_Label.text = "CLEAR";
	}
}
