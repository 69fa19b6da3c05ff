// Stand-in for Unity's Random: Range(min, max) over ints excludes max.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static int Range(int min, int max) => _random.Next(min, max);
    }
}
