using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace com.chameleon.moba.data
{
    // 类[MMO_BaseItem]    
    public class MMO_BaseItem : SFSMessage
    {

    }
}
