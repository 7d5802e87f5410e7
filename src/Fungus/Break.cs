using UnityEngine;

namespace Fungus
{
	/// <summary>
	/// Force a loop to terminate immediately.
	/// </summary>
	[CommandInfo("Flow", 
	             "Break", 
	             "Force a loop to terminate immediately.")]
	[AddComponentMenu("")]
	public class Break : Command 
	{
		/// <summary>
		/// Jumps to the command after the End matching the nearest While above this one; otherwise
		/// it just continues.
		/// </summary>
		public override void OnEnter ()
		{
			int whileIndex = -1;
			int whileIndentLevel = -1;

			// First find the enclosing While block
			for (int i = CommandIndex - 1; i >= 0; i--) 
			{
				// Takes the nearest While above, with no indent check, so it may be a sibling loop
				// that has already closed.
				While whileCmd = ParentBlock.CommandList[i] as While;
				if (whileCmd != null)
				{
					whileIndex = i;
					whileIndentLevel = whileCmd.IndentLevel;
					break;
				}
			}

			// No enclosing loop found
			if (whileIndex == -1)
			{
				Continue();
				return;
			}

			// Then search for the end of the loop
			for (int i = whileIndex + 1; i < ParentBlock.CommandList.Count; i++)
			{
				End endCmd = ParentBlock.CommandList[i] as End;
				// The matching End has the same indent as the While.
				if (endCmd != null && endCmd.IndentLevel == whileIndentLevel)
				{
					// This guards against a nearest While whose loop closed before this Break.
					if (CommandIndex > whileIndex &&
					    CommandIndex < endCmd.CommandIndex)
					{
						// Resuming past the End skips the End, so the loop does not run again.
						Continue(endCmd.CommandIndex + 1);
						return;
					}
					else
					{
						// End command was outside the While, so stop searching
						break;
					}
				}
			}

			Continue();
		}

		public override Color GetButtonColor()
		{
			return new Color32(253, 253, 150, 255);
		}
	}

}
