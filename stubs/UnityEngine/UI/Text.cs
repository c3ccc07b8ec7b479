// Stand-in for Unity's UnityEngine.UI namespace: src/ imports it but uses none of its members, so only the UI
// text component is here, empty, to give the namespace a type.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
	}
}
