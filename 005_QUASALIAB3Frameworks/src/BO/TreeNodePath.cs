/*
 * Stores the IDs on the path from a root to one node in eight fixed slots, with Depth counting the
 * slots in use; Append derives a child path from its parent.
 */
using System;
using Forks.EnterpriseServices;
namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    public class TreeNodePath
    {
        private long[] mArray;
        private TreeNodePath(int level)
        {
            mArray = new long[level];
            // The constructor runs after the field initializer, so every new path starts at depth
            // 1.
            mDepth = 1;
        }

        private int mDepth = 0;

        public long this[int index]
        {
            get
            {
                return mArray[index];
            }
            set
            {
                mArray[index] = value;
            }
        }

        public int Depth
        {
            get
            {
                return mDepth;
            }
            set
            {
                // Depth is capped at Length, which Create sets to 8; appending to a depth-8 parent
                // asks for 9 and throws.
                if (value > this.Length)
                {
                    throw new ApplicationException(value + "超过TreeNodePath的级数" + this.Depth);
                }
                mDepth = value;
            }
        }

        public long Length
        {
            get { return mArray.Length; }
        }

        public void Append(TreeNodePath parent, long id)
        {
            this.Depth = parent.Depth + 1;
            Array.Copy(parent.mArray, this.mArray, this.mArray.Length);
            // Example: a parent of depth 1 holding [5,0,...] and id 9 give depth 2 and
            // [5,9,0,...].
            this[this.Depth - 1] = id;
        }

        public static TreeNodePath Create()
        {
            return new TreeNodePath(8);
        }
    }
}
