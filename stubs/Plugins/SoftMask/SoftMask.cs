// Stand-in for the "Soft Mask for uGUI" asset's main component (SoftMasking.SoftMask), whose
// samples (src/SoftMasking/Samples) switch it on and off. It masks nothing; it keeps its state.
using UnityEngine;

namespace SoftMasking
{
	public class SoftMask : MonoBehaviour
	{
	}
}
