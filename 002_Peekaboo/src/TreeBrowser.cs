using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// The people linked to a seed person by relationships, drawn as a tree of QuickPic tiles.
    /// The root is the top of the seed's management chain (the seed when it works for nobody);
    /// each person below is one not yet shown who is linked to the tile above.
    /// </summary>
    public class TreeBrowser : Form
    {
        private const int maxDepth = 6;     // QuickPic's shading runs out a few levels further down
        private const int stepWidth = 90;

        private Panel treePanel;
        private Label labelChain;
        private RolloverButton rolloverClose;

        private class Node
        {
            public Person person;
            public QuickPic pic;
            public List<Node> children = new List<Node>();
        }

        public TreeBrowser()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.treePanel = new Panel();
            this.labelChain = new Label();
            this.rolloverClose = OkAbortDialog.MakeButton("&Close", 648, 520, 136);
            this.rolloverClose.Click += new System.EventHandler(this.rolloverClose_Click);
            this.SuspendLayout();
            // 
            // labelChain
            // 
            this.labelChain.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelChain.ForeColor = System.Drawing.Color.Yellow;
            this.labelChain.Location = new System.Drawing.Point(8, 8);
            this.labelChain.Name = "labelChain";
            this.labelChain.Size = new System.Drawing.Size(630, 20);
            // 
            // treePanel
            // 
            this.treePanel.AutoScroll = true;
            this.treePanel.BackColor = System.Drawing.Color.White;
            this.treePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.treePanel.Location = new System.Drawing.Point(8, 32);
            this.treePanel.Name = "treePanel";
            this.treePanel.Size = new System.Drawing.Size(776, 480);
            // 
            // TreeBrowser
            // 
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.ClientSize = new System.Drawing.Size(792, 552);
            this.Controls.Add(this.labelChain);
            this.Controls.Add(this.treePanel);
            this.Controls.Add(this.rolloverClose);
            this.Name = "TreeBrowser";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Relationships";
            this.ResumeLayout(false);
        }

        public void SetSeed(Person seed)
        {
            Person root = seed;
            List<string> chain = seed.ManagementChain();
            if (chain.Count > 0)
            {
                labelChain.Text = seed.FullName + " works for " + string.Join(", who works for ", chain.ToArray());
                Person top = Library.FindByName(chain[chain.Count - 1]);
                if (top != null)
                    root = top;
            }
            else
            {
                labelChain.Text = seed.FullName;
            }

            // Breadth first, so everyone sits as high up as their nearest link allows.
            HashSet<Person> placed = new HashSet<Person>();
            Node rootNode = new Node();
            rootNode.person = root;
            placed.Add(root);
            List<Node> level = new List<Node>();
            level.Add(rootNode);
            for (int depth = 1; depth < maxDepth && level.Count > 0; depth++)
            {
                List<Node> nextLevel = new List<Node>();
                foreach (Node node in level)
                {
                    foreach (Relationship rel in node.person.Relationships())
                    {
                        if (rel.To == null || placed.Contains(rel.To))
                            continue;
                        placed.Add(rel.To);
                        Node child = new Node();
                        child.person = rel.To;
                        node.children.Add(child);
                        nextLevel.Add(child);
                    }
                }
                level = nextLevel;
            }

            treePanel.SuspendLayout();
            CountLeaves(rootNode);
            Place(rootNode, null, 0, 0);
            treePanel.ResumeLayout();
        }

        // Each tile is as wide as the leaves below it, so NumChildren holds the leaf count.
        private int CountLeaves(Node node)
        {
            int leaves = 0;
            foreach (Node child in node.children)
                leaves += CountLeaves(child);
            node.pic = new QuickPic();
            node.pic.NumChildren = leaves;
            return Math.Max(1, leaves);
        }

        private void Place(Node node, QuickPic parent, int x, int y)
        {
            QuickPic pic = node.pic;
            pic.SetPerson(node.person);
            pic.SetParent(parent);
            pic.Update(stepWidth);
            pic.BasePosition = new Point(x, y);
            pic.Location = pic.BasePosition;
            treePanel.Controls.Add(pic);

            foreach (Node child in node.children)
            {
                Place(child, pic, x, y + pic.Height);
                x += child.pic.Width;
            }
        }

        private void rolloverClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
