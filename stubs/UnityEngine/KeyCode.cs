// Stand-in for Unity's KeyCode: the keys the FMC scripts read.
namespace UnityEngine
{
    public enum KeyCode
    {
        UpArrow,
        DownArrow
    }
}
