/*
 * Measures how much memory grew since a baseline, or records a given size and label, and keeps
 * registered instances in a static list so that Dump can print a sorted report. AddReference puts
 * an instance into MemoryCheckerList only while MemoryCheckerEnabled is true and only once, and
 * Release takes it out when the reference count falls to zero or below. Dump adds up the
 * registered sizes, adds an " * other * " entry for whatever is left of the given total, sorts
 * largest first and formats one line per entry under a header.
 */
namespace Samurai.SDebug {

	#region Types
	[System.Serializable]
	public class cMemoryUsedChecker : aReferenceObject {
		/// <summary>
		/// Baseline taken by the parameterless constructor; it stays 0 with the other constructor,
		/// so getSize then reports the whole used size.
		/// </summary>
		private uint pre_totalUsed = 0;
		private uint m_memSize = 0;
		private string m_text = string.Empty;

		// Property.
		public uint memSize {
			get { return this.m_memSize; }
			set { this.m_memSize = value; }
		}

		// Static Fields.
		public static bool MemoryCheckerEnabled = false;
		public static System.Collections.ArrayList MemoryCheckerList = new System.Collections.ArrayList();

		// Constructor.
		public cMemoryUsedChecker (uint filesize,string filename) {
			this.m_text = filename;
			this.m_memSize = filesize;
		}

		// Constructor.
		public cMemoryUsedChecker () {
			this.pre_totalUsed = Debug.getUsedMemorySize();
		}

		/// <summary>
		/// Gets the size in byte.
		/// </summary>
		/// <returns>The size in byte.</returns>
		private uint getSize () {
			uint totalUsed = Debug.getUsedMemorySize();
			// The cast to long keeps the subtraction from wrapping: total 900 against baseline
			// 1000 gives -100 and returns 0, not a huge uint.
			if ((long)totalUsed - this.pre_totalUsed <= 0) return 0;
			return totalUsed - this.pre_totalUsed;
		}

		/// Confirms the size of the memory to interim.
		/// <param name="text">Text.ファイル名.</param>
		/// <param name="print">If set to <c>true</c> print.コンソールに表示するかどうか</param>
		public void check (string text,bool print = true) {
			uint totalUsed = this.getSize();
			if (print && 0 <= totalUsed) {
				// Integer division to kB, e.g. 1,536,000 bytes prints as "1,500kB".
				Debug.Log(eTTY.MemoryUsedCheck, string.Format("******** memory used[{0}] : {1:#,0}kB" , text, totalUsed/1024));
			}
			this.m_text = text;
			this.m_memSize = totalUsed;
		}

		/// <summary>
		/// Label joins each entry as basename/entry with a trailing comma, e.g. "ui" with {"a","b"}
		/// gives "ui/a,ui/b,".
		/// </summary>
		public void check (string basename, string[] texts,bool print = true) {
			uint totalUsed = this.getSize();
			string text = string.Empty ;
			foreach (string scene in texts) {
				text += basename + "/" + scene + "," ;
			}
			if (print && 0 <= totalUsed) {
				Debug.Log(eTTY.MemoryUsedCheck, string.Format("******** memory used[{0}] : {1:#,0}kB" , text, totalUsed/1024));
			}
			this.m_text = text;
			this.m_memSize = totalUsed;
		}

		#region Comparer.
		public class cMemoryUsedCheckerComparer : System.Collections.IComparer {

			// Constructor.
			public cMemoryUsedCheckerComparer () {}
			int System.Collections.IComparer.Compare (object x,object y) {
				cMemoryUsedChecker a = x as cMemoryUsedChecker;
				cMemoryUsedChecker b = y as cMemoryUsedChecker;
				// The uint difference wraps, and the cast back to int gives the signed difference
				// while it fits in int, so larger sizes sort first: b=100, a=300 gives -200.
				return (int)(b.m_memSize - a.m_memSize);
			}
		}
		#endregion
		
		#region Static Functions.
		public static System.Collections.ArrayList Dump (uint totalSize,int error = 0) {
			System.Collections.ArrayList dumps = new System.Collections.ArrayList();
			cMemoryUsedChecker.cMemoryUsedCheckerComparer comparer = new cMemoryUsedChecker.cMemoryUsedCheckerComparer();
			// Generate Workspace.
			System.Collections.ArrayList works = new System.Collections.ArrayList();
			uint totalChecker = 0;
			foreach (cMemoryUsedChecker memoryChecker in MemoryCheckerList) {
				works.Add(memoryChecker);
				totalChecker += memoryChecker.m_memSize;
			}
			bool isSub = false;
			// Example: total 10MB with 8MB registered adds a 2MB " * other * " entry. Otherwise
			// the header switches form and totalSize becomes the registered sum, so percentages
			// are taken against that sum.
			if (0 < (long)totalSize - totalChecker) {
				works.Add(new cMemoryUsedChecker(totalSize-totalChecker," * other * "));
			}
			else {
				isSub = true;
				totalSize = totalChecker;
			}

			works.Sort(comparer);
			// The longer header also prints |error - totalSize| and |error| in kB next to the
			// total.
			string text = isSub ? string.Format("{0:#,0}kB : total memory used ({1:#,0}kB:{2:#,0}kB)" , totalSize / 1024, UnityEngine.Mathf.Abs(error - (int)totalSize) / 1024, UnityEngine.Mathf.Abs(error) / 1024)
								: string.Format("{0:#,0}kB : total memory used" , totalSize / 1024u);
			dumps.Add(text);
			foreach (cMemoryUsedChecker memoryChecker in works) {
				// Each line shows size in kB, share of totalSize in percent, label and the base
				// class ReferenceCount.
				text = string.Format("******** {0:#,0}kB({1:000.0}%) : memory used[{2}] ({3})" , memoryChecker.m_memSize/1024u , (float)memoryChecker.m_memSize/(float)totalSize*100.0f , memoryChecker.m_text , memoryChecker.ReferenceCount);
				dumps.Add(text);
			}
			return dumps;
		}
		#endregion

		#region Virtual Function.
		/// <summary>
		/// The scan over the list stops duplicates, so an instance referenced many times is listed
		/// once.
		/// </summary>
		public override int AddReference () {
			if (MemoryCheckerEnabled) {
				bool isSame = false;
				foreach (cMemoryUsedChecker memoryChecker in MemoryCheckerList) {
					if (memoryChecker == this) { isSame = true; }
				}
				if (!isSame) { MemoryCheckerList.Add(this); }
			}
        	return base.AddReference();
    	}
    	public override int Release () {
        	// Removal runs whether or not the checker is enabled, and it runs after the base count
        	// has been updated.
        	int count = base.Release();
        	if (count <= 0) { MemoryCheckerList.Remove (this); }
			return count;
    	}
		#endregion
	}
	#endregion

}
