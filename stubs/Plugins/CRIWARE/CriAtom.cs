// Stand-in for the CRI ADX2 plug-in: CriAtom, the component that keeps the added cue sheets; no sound data is loaded and nothing plays.
using System;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	public string acfFile = "";
	public string dspBusSetting = "";
	public bool dontDestroyOnLoad = false;
	public CriAtomCueSheet[] cueSheets = { };

	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
	{
		CriAtom atom = FindObjectOfType<CriAtom>();
		if (atom == null)
			return null;
		// The acbFile, awbFile and binder arguments are ignored and no file is read, so the sheet
		// only gets an empty ACB; the plug-in loads the cue sheet's ACB and AWB data.
		CriAtomCueSheet cueSheet = new CriAtomCueSheet(name);
		CriAtomCueSheet[] sheets = new CriAtomCueSheet[atom.cueSheets.Length + 1];
		Array.Copy(atom.cueSheets, sheets, atom.cueSheets.Length);
		sheets[sheets.Length - 1] = cueSheet;
		atom.cueSheets = sheets;
		return cueSheet;
	}

	public static void RemoveCueSheet(string name)
	{
		CriAtom atom = FindObjectOfType<CriAtom>();
		if (atom == null)
			return;
		atom.cueSheets = Array.FindAll(atom.cueSheets, sheet => sheet.name != name);
	}

	public static void AttachDspBusSetting(string settingName)
	{
	}

	public static void DetachDspBusSetting()
	{
	}
}

public class CriAtomCueSheet
{
	public string name;
	public CriAtomExAcb acb;

	public CriAtomCueSheet(string name)
	{
		this.name = name;
		acb = new CriAtomExAcb();
	}
}
