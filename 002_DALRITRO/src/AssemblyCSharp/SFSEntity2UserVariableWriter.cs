/*
 * Reports whether short protocol keys are enabled by reading the shared ProtocolSpec singleton, as
 * the entity writers and reader do.
 */
using Assets.Target.App.Game.Network.com.chameleon.moba.data;
using UT_Core;

namespace  AssemblyCSharp
{
	public class SFSEntity2UserVariableWriter
	{
		public SFSEntity2UserVariableWriter ():base()
		{
		}

		public bool useShortKey ()
		{
			return Singleton<ProtocolSpec>.singleton.UseShortKey;
		}
	}
}
