/*
 * Holds one coloured graph layer as three parallel lists with one entry per step. Each step stores
 * an offset, plus bottom and top values flipped against the layer height.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Peekaboo
{
    class GraphLayer
    {
        public Color color;
        public int height;
        public List<int> offsets;
        public List<int> bottoms;
        public List<int> tops;

        public GraphLayer()
        {
            color = Color.Yellow;
            height = 100;
            offsets = new List<int>();
            bottoms = new List<int>();
            tops = new List<int>();
        }

        public void SetColor(Color newColor)
        {
            color = newColor;
        }

        public void AddStep(int offset, int bottom, int top)
        {
            offsets.Add(offset);
            // With the default height of 100, a bottom of 30 is stored as 70 and a top of 80 as
            // 20.
            bottoms.Add(height - bottom);
            tops.Add(height - top);
        }
    }
}
