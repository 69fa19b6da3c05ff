// Stand-in for Unity's MonoBehaviour: a script component that lives on a GameObject.
namespace UnityEngine
{
    public class MonoBehaviour
    {
        public GameObject gameObject { get; internal set; }
    }
}
