/*
 * A singly linked node holding one value of type T; chains of these let one name hold several
 * values in order.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PersistentData {
    public class DataItem<T>
    {
        private T m_item = default(T);

        private DataItem<T> m_next = null;

        public DataItem<T> Next
        {
            get { return m_next; }
            set { m_next = value; }
        }

        /// <summary>
        /// Walks Next from this node until it is null, so the cost grows with chain length; a lone
        /// node returns itself.
        /// </summary>
        public DataItem<T> Last
        {
            get
            {
                DataItem<T> last = this;
                DataItem<T> next = this;

                // loop till at end of linked list
                while ((next = next.Next) != null) 
                    last = next;

                return last;
            }
        }

        public T Item
        {
            get { return m_item; }
            set { m_item = value; }
        }

        public void Delete()
        {
        }

    }
}
