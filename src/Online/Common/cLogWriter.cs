/*
 * Declares an internal Unity component with no fields or methods.
 */
using Online.Common;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Online.RPC;

namespace Online.Common
{
  internal class cLogWriter : MonoBehaviour
  {
  }
}
