// Stand-in for Fungus.End (Fungus): closes the indented commands above it; at the end of a While it goes back to the While.
namespace Fungus
{
    public class End : Command
    {
        public override void OnEnter()
        {
            for (int i = CommandIndex - 1; i >= 0; i--)
            {
                Command command = ParentBlock.CommandList[i];
                if (command != null && command.IndentLevel == IndentLevel && command.OpenBlock())
                {
                    if (command is While)
                    {
                        Continue(i);
                        return;
                    }
                    break;
                }
            }
            Continue();
        }

        public override bool CloseBlock()
        {
            return true;
        }
    }
}
