// Stand-in for looking at the screen: the Player's `screen` tree of the active objects.
using System.Linq;
using System.Text;

namespace UnityEngine
{
    internal static class ScreenTree
    {
        internal static string Print()
        {
            var sb = new StringBuilder();
            foreach (GameObject g in Life.objects.Where(o => o.Live && o.transform.parentT == null).ToArray())
                Node(sb, g, 0);
            return sb.ToString();
        }

        static void Node(StringBuilder sb, GameObject g, int depth)
        {
            sb.Append(' ', depth * 2).Append(g.objName).Append('\n');
            foreach (Transform ch in g.transform.children)
                if (!ch.destroyed && ch.go.activeFlag) Node(sb, ch.go, depth + 1);
        }
    }
}
