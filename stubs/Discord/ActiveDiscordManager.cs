// Stand-in for the Discord activity service: not signed in, so an activity invite is never shown.
using System.Runtime.CompilerServices;

namespace Discord
{
	public class ActiveDiscordManager
	{
		public static ActiveDiscordManager instance = new ActiveDiscordManager();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool DisplayOpenActivityInvite(long applicationId, string launchId)
		{
			return false;
		}
	}
}
