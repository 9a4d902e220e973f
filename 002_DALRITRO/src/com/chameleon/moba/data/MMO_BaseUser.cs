/*
 * SFSMessage subclass that adds two settable properties, IsMine and DisplayName, and no read or
 * write logic.
 */
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace com.chameleon.moba.data
{
    // 类MMO_BaseUser
    public class MMO_BaseUser : SFSMessage
    {
        public bool IsMine { get; set; }
        public string DisplayName { get; set; }
    }
}
