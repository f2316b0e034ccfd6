/*
 * Holds a fixed name, numeric id and parent Right, all set once in the constructor and exposed
 * read-only, so Rights link upward into a chain.
 */
namespace LANRIVEX.MinoZo
{
    public class Right
    {
        #region Private members
        private string name;
        private long id;
        /// <summary>
        /// The constructor does not check for null, so a Right can have no parent.
        /// </summary>
        private Right parent;
        #endregion

        #region Public methods
        public string Name
        {
            get
            {
                return name;
            }
        }

        public long Id
        {
            get
            {
                return id;
            }
        }

        public Right Parent
        {
            get
            {
                return parent;
            }
        }

        public Right(string name, long id, Right Parent)
        {
            this.name = name;
            this.id = id;
            this.parent = Parent;
        }
        #endregion
    }
}
