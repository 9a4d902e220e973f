/*
 * Message base that encodes and decodes through Sfs2X objects. decode wraps the given ISFSObject
 * in a reader and runs read, and encode runs write into a new keyed writer and returns that
 * writer.
 */
using Sfs2X.Entities.Data;
using System;
using Assets.Target.App.Game.Network.com.chameleon.moba.data;
using UT_Core;

namespace com.chameleon.moba.data
{
    public class SFSMessage : AbsMessage
    {
        public Action<SFSMessage> respond;

        public SFSMessage()
            : base()
        {
        }
                
        /// <summary>
        /// val must be an ISFSObject; any other type fails the cast with InvalidCastException.
        /// </summary>
        public override void decode(Object val)
        {
            SFSObject2EntityReader reader = new SFSObject2EntityReader((ISFSObject)val);
            read(reader);
        }

        public override object encode()
        {
            SFSEntity2ObjectWriter writer = new SFSEntity2ObjectWriter();
            write(writer);
            return writer;
        }
        
        public override string dump()
        {
            // Encodes afresh on every call, so the dump shows the current field values under the
            // message's type name.
            SFSEntity2ObjectWriter writer = (SFSEntity2ObjectWriter)encode();
            return string.Format("[{0}]\n{1}", this.getName(), writer.GetDump());
        }

    }
}
