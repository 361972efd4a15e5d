/*
 * Holds a record id together with a last-modified ticks value kept as a string. The constructor
 * sets both, and either one can be replaced later through its property.
 */
namespace XManager.Logic
{
    public class Fields
    {
        private long _id;
        private string lastmodifiedticks="";


        public Fields(long id, string lastmodified)
        {
            _id = id;
            lastmodifiedticks = lastmodified;
        }

        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string LastModifiedTicks
        {
            get { return lastmodifiedticks; }
            set { lastmodifiedticks = value; }
        }
    }
}
