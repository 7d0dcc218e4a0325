/*
 * A component that records which resource or loader a GameObject stands for, with a type tag and a
 * stack trace that both initializers reset to empty.
 */
using Samurai.App;
using UnityEngine;


namespace Samurai
{
	public class cMbResourceChecker : aMb
	{

		private aReferenceObject m_Object;
		private aMbReferenceObject m_MbObject;
		private eResourceChecker m_type;
		private string m_stackTrace;

		public cMbResourceChecker()
		{
		}

		public aReferenceObject obj
		{
			get { return this.m_Object; }
		}

		public aMbReferenceObject mb
		{
			get { return this.m_MbObject; }
		}

		public eResourceChecker type
		{
                get { return this.m_type; }
		}

		public string stackTrace
		{
			get { return this.m_stackTrace; }
		}

		/// <summary>
		/// cMbResourceAsyncLoader calls this on an instantiated atlas, passing the cUIAtlas that
		/// owns its references.
		/// </summary>
		public void Initialize(eResourceChecker type, aReferenceObject obj)
		{
			this.m_stackTrace = string.Empty;
			this.m_type = type;
			this.m_Object = obj;
		}


		public void InitializeFromLoader(aMbReferenceObject obj, string discription = "")
		{
			this.m_stackTrace = string.Empty;
			this.m_type = eResourceChecker.Loader;
			this.m_MbObject = obj;
		}

	}
}
