/*
 * Holds a pair of nodes, a left and a right one.
 */
namespace GalveVio
{
    public class GalveVioSplitNode
    {
        public GalveVioNode LeftNode { get; set; }
        public GalveVioNode RightNode { get; set; }

        public GalveVioSplitNode()
        {

        }
    }
}
