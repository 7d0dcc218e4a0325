/*
 * Holds one kunoichi command's settings. load fills them from a binary reader in a fixed order,
 * and fetches the name and flavor text from a text table keyed by the command id. The constructor
 * instead copies every field from another instance. All properties are read-only except ID, whose
 * setter also forces the icon to Item when given eKunoichiCommand.Max.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public class cKunoichiCommandData
    {
	    private eKunoichiCommand	m_ID;
	    private string	m_Name;
	    private eCommandActionIcon	m_CommandActionIcon;
	    private eElement	m_Element;
	    private ushort	m_MP;
	    private eKunoichiCommandEffect	m_KunoichiCommandEffect;
	    private eAttackRange m_Range;
	    private ushort	m_ActiveTurn;
	    private ushort	m_Param;
	    private string	m_Flavor;
	    private eElement	m_TargetElement;
	    private eSex		m_TargetSex;

	    private ushort	m_ExtraIcon;

	    private ushort	m_EffectLevel;

        /// <summary>
        /// With null, nothing is copied.
        /// </summary>
        public cKunoichiCommandData(cKunoichiCommandData data = null)
	    {
		    // With null, every field keeps its default: enums and numbers are zero and strings are
		    // null.
		    if (data == null)
			    return;

		    m_ID				= data.ID;
		    m_Name				= data.Name;
		    m_CommandActionIcon			= data.Icon;
		    m_Element			= data.Element;
		    m_MP				= data.MP;
		    m_KunoichiCommandEffect		= data.KunoichiCommandEffect;
		    m_Range				= data.Range;
		    m_ActiveTurn		= data.ActiveTurn;
		    m_Param				= data.Param;
		    m_Flavor			= data.Flavor;
		    m_TargetElement		= data.TargetElement;
		    m_TargetSex			= data.TargetSex;
		    m_ExtraIcon			= data.ExtraIcon;
		    m_EffectLevel		= data.EffectLevel;
	    }

	    //============================================================
	    // ゲッター
	    //============================================================
	    public eKunoichiCommand		ID	{ get { return m_ID; }	set { m_ID = value; if (value == eKunoichiCommand.Max) m_CommandActionIcon = eCommandActionIcon.Item; } }
	    public string	Name	{ get { return m_Name; } }
	    public eCommandActionIcon	Icon	{ get { return m_CommandActionIcon; } }
	    public eElement	Element	{ get { return m_Element; } }
	    public ushort	MP				{ get { return m_MP; } }
	    public eKunoichiCommandEffect		KunoichiCommandEffect	{ get { return m_KunoichiCommandEffect; } }
	    public eAttackRange Range			{ get { return m_Range; } }
	    public ushort	ActiveTurn		{ get { return m_ActiveTurn; } }
	    public ushort	Param			{ get { return m_Param; } }
	    public string	Flavor			{ get { return m_Flavor; } }
	    public eElement	TargetElement	{ get { return m_TargetElement; } }
	    public eSex		TargetSex		{ get { return m_TargetSex; } }
	    public ushort	ExtraIcon		{ get { return m_ExtraIcon; } }
	    public ushort	EffectLevel		{ get { return m_EffectLevel; } }

	    /// <summary>
	    /// Reads eleven unsigned 16-bit values in a fixed order, so the order of these assignments
	    /// must match the record layout in the data. Reordering or adding a read would shift every
	    /// later field.
	    /// </summary>
	    public void load(eKunoichiCommand id, cBinaryReader reader)
	    {
		    m_ID				= id;
		    // The {0:000} format pads the id to at least three digits. For example, id 7 gives the
		    // key "CommonKunoichiCommandName007", and 1234 gives "CommonKunoichiCommandName1234".
		    m_Name				= Text.Get(string.Format("CommonKunoichiCommandName{0:000}", (int)m_ID));
		    m_CommandActionIcon			= (eCommandActionIcon) reader.getUShort();
		    m_Element			= (eElement) reader.getUShort();
		    m_MP				= reader.getUShort();
		    m_KunoichiCommandEffect		= (eKunoichiCommandEffect) reader.getUShort();
		    m_Range				= (eAttackRange) reader.getUShort();
		    m_ActiveTurn		= reader.getUShort();
		    m_Param				= reader.getUShort();
		    // The flavor lookup reads no bytes, so placing it between Param and TargetElement does
		    // not move the reader's position.
		    m_Flavor			= Text.Get(string.Format("CommonKunoichiCommandFlavor{0:000}", (int)m_ID));
		    m_TargetElement		= (eElement) reader.getUShort();
		    m_TargetSex			= (eSex) reader.getUShort();
		    m_ExtraIcon			= reader.getUShort();
		    m_EffectLevel		= reader.getUShort();
	    }
    }
}
