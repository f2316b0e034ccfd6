using System.Diagnostics;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Domain.Units;

namespace Ixmelor.DoucheSysteem.Domain
{
    /// <summary>
    /// A named group of units; its BCU heats the water of the showers in it.
    /// </summary>
    [DebuggerDisplay("Group: {Name}")]
    public class Group
    {
        private CCU ccu;
        // The name follows the rules of GroupCfg.Name (trimmed, 12 characters, one byte each),
        // because the unit stores it in three parts of four characters.
        private GroupCfg cfg = new GroupCfg();

        internal Group(CCU ccu)
        {
            this.ccu = ccu;
        }

        public string Name
        {
            get { return cfg.Name; }
            set { cfg.Name = value; }
        }

        /// <summary>
        /// The group's BCU, or null when it has none.
        /// </summary>
        public Unit BCU
        {
            get
            {
                foreach (Unit bcu in ccu.GetAllBCUs())
                {
                    if (bcu.Group == this)
                        return bcu;
                }
                return null;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
