/*
 * Abstract base for UI controls; adds no members to aMb.
 */
using UnityEngine;

namespace Samurai.UI {
	public abstract class aMbUIControl : aMb {}
}
