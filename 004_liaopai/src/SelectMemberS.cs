/*
 * Holds the members picked by a selection gesture, gated by a mode flag: Start clears the list and
 * sets the mode to 1 or -1, and Add is ignored until then.
 */
using System.Collections.Generic;

namespace liaopai
{
    class SelectMemberS
    {
        List<LaPaiMember> mMembers;
        int mSelectMod;
        LaPaiPanel mPanel;
        public SelectMemberS()
        {
            mMembers = new List<LaPaiMember>();
            mSelectMod = 0;
        }

        public SelectMemberS(LaPaiPanel c)
        {
            mMembers = new List<LaPaiMember>();
            mSelectMod = 0;
            mPanel = c;
        }
        /// <summary>
        /// Any index on an empty list yields null instead of throwing; a non-empty list throws for
        /// an out-of-range index.
        /// </summary>
        public LaPaiMember this[int i]
        {
            get
            {
                if (mMembers == null)
                    return null;
                else if (mMembers.Count == 0)
                    return null;
                else
                    return mMembers[i];
            }
            set
            {
                mMembers[i] = value;
            }
        }

        public int Count => mMembers.Count;
        public void Start(bool mod)
        {
            Clear();
            mSelectMod = mod ? 1 : -1;
        }

        public void Add(LaPaiMember sp)
        {
            if (mSelectMod == 0)
                return;
            mMembers.Add(sp);
        }

        /// <summary>
        /// Unsets Sele on each member before emptying the list, and resets the mode, so Add is
        /// ignored until the next Start.
        /// </summary>
        public void Clear()
        {
            foreach (var item in mMembers)
                item.Sele = false;
            mMembers.Clear();
            mSelectMod = 0;
        }
    }
}
