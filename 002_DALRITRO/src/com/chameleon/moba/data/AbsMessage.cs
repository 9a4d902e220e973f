/*
 * Abstract base for network messages. The name comes from the runtime type, read and write default
 * to doing nothing, and subclasses must supply encode, decode and dump.
 */
using DALRITRO.Basic.Cache;

namespace com.chameleon.moba.data
{
    // 类[AbsMessage]    
    public abstract class AbsMessage : RecycableObject, ISerializableEntity
    {
        public string getName()
        {
            return GetType().Name;
        }

        public virtual void write(IEntityDataWriter writer)
        {
        }

        public virtual void read(IEntityDataReader reader)
        {
        }

        public override void Reset()
        {
        }

		public abstract void decode(object val);

		public abstract object encode();

		public abstract string dump();
    }
}
