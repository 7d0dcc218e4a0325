/*
 * Spawns copies of prefab at random points in a box of half-extents AreaX, AreaY and AreaZ around
 * this object, Repeat copies per burst with IntervalTime after each, all after an initial
 * WaitTime. Start begins a burst unless m_WaitTrigger is set; in that case a burst begins on the
 * first Update after m_WaitTrigger turns false. With Loop, Update starts further bursts on a
 * timer, and m_Kill destroys the object.
 */
using UnityEngine;
using System.Collections;


//エフェクト繰り返し再生（※BOX範囲内）
//ループチェック
[AddComponentMenu("Hardy/Effect/BOXAreaRandomInstance_Repeat")]
public class Eff_BOXAreaRandomInstance_Repeat : MonoBehaviour
{
	public GameObject prefab; 
	//もし指定したオブジェクトの子としてインスタンスさせたい場合、以下のメンバにそのオブジェクトを代入
	public GameObject Instantiate_appoint;
	//エフェクト生成が始まるまで待機する時間_example.1enemy.tkで実装
	public float WaitTime;
	//生成するエフェクトにインスタンスると同時に回転情報を送る。ローカル（このスクリプトがアタッチしてあるオブジェクトの回転情報）に対して回転情報を送る場合はここをtrue。
	public bool m_local_rot;
	//生成するエフェクトにこのスクリプトがアタッチしてあるオブジェクトのスケールを反映させたい場合ここをtrue。
	public bool m_local_scale;
	//繰り返し再生させる場合はコチラに"true"を入れてください
	public bool Loop;
	//エフェクトを消す場合このチェックを入れて下さい
	public bool m_Kill;
	//これにTrueを代入すると再生される
	public bool m_WaitTrigger;
	/// <summary>
	/// Marks a burst still owed from Start, and keeps the loop timer from running until that burst
	/// begins.
	/// </summary>
	private bool m_RunTrigger;
	private float time;
	//エリアの範囲
	public float AreaX = 1f;
	public float AreaY = 1f;
	public float AreaZ = 1f;
	//全体の再生間隔
	public float IntervalTime = 1f;
	//一回の再生間隔について　Repeat=1f;ならランダム表現１つ
	public int Repeat = 1;//Repeatに1以下を入れないでください

void Start(){
if (m_WaitTrigger == false) {
StartCoroutine("generatePrefab");		
}

if (m_WaitTrigger == true) {
	m_RunTrigger = true;
}
}

void Update()
{
//繰り返し再生する場合の閾値計算（Trueの場合）
if(Loop && m_WaitTrigger== false && m_RunTrigger == false)
{
                // time resets when a burst starts, not when it ends, so bursts can overlap; e.g.
                // WaitTime 1, IntervalTime 1 and Repeat 3 give 4-second bursts started about every
                // 2 seconds.
                if(time <= WaitTime + IntervalTime)
                        time += Time.deltaTime;
                else if(time > WaitTime + IntervalTime)
                {
                        StartCoroutine("generatePrefab");
                        time = 0f;
                }
}
if(m_Kill){
Destroy (gameObject);
}

if(m_RunTrigger == true && m_WaitTrigger==false)
{
StartCoroutine("generatePrefab");
m_RunTrigger = false;
}
}

IEnumerator generatePrefab()
{
yield return new WaitForSeconds(WaitTime);
for(int i=0;i < Repeat;i++)
{
	// The offsets are added in world axes, so the box ignores this object's rotation and scale;
	// Random.Range on floats can return either end.
	float x = Random.Range(-AreaX, AreaX)+this.transform.position.x;
	float y = Random.Range(-AreaY, AreaY)+this.transform.position.y;
	float z = Random.Range(-AreaZ, AreaZ)+this.transform.position.z;
	
		if(Instantiate_appoint == null)//指定したオブジェクトの位置に実体化させない場合
		{
				if(!m_local_rot)//回転を加味する場合/しない場合
				{
				GameObject obj = Instantiate (prefab, new Vector3(x,y,z), Quaternion.identity) as GameObject;
				// Setting parent keeps the world position chosen above.
				obj.transform.parent = this.transform;//親オブジェクトを指定
					if(m_local_scale == true)//スケール値を反映する場合
					{
					// This is set after parenting, so with this object as parent the scale applies
					// twice; e.g. an unparented object with scale 2 yields children at world scale
					// 4.
					obj.transform.localScale = this.transform.localScale;
					}
				}else if(m_local_rot == true)
				{
				GameObject obj = Instantiate (prefab, new Vector3(x,y,z),this.transform.rotation) as GameObject;
				obj.transform.parent = this.transform;//親オブジェクトを指定
					if(m_local_scale == true)//スケール値を反映する場合
					{
					obj.transform.localScale = this.transform.localScale;
					}
				}
		}else if(Instantiate_appoint != null)//指定したオブジェクトの位置に実体化させる場合
		{
				if(!m_local_rot)//回転を加味する場合/しない場合
				{
				GameObject obj = Instantiate (prefab, new Vector3(x,y,z), Quaternion.identity) as GameObject;
				// The position still comes from this object's box; only the parent changes.
				obj.transform.parent = Instantiate_appoint.transform;//親オブジェクトを指定
					if(m_local_scale == true)//スケール値を反映する場合
					{
					obj.transform.localScale = this.transform.localScale;
					}
				} else if(m_local_rot == true)
				{
				GameObject obj = Instantiate (prefab, new Vector3(x,y,z),this.transform.rotation) as GameObject;
				obj.transform.parent = Instantiate_appoint.transform;//親オブジェクトを指定
					if(m_local_scale == true)//スケール値を反映する場合
					{
					obj.transform.localScale = this.transform.localScale;
					}
				}
		}
	yield return new WaitForSeconds(IntervalTime);
}
}
}
