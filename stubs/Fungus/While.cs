// Stand-in for Fungus.While (Fungus): runs the indented commands up to its matching End again and again while its
// condition holds, then goes on after that End.
using System;

namespace Fungus
{
    public class While : Command
    {
        /// Stub-only: the loop condition (Fungus compares a variable); none means loop until a Break.
        public Func<bool> Condition { get; set; }

        public override void OnEnter()
        {
            if (Condition == null || Condition())
            {
                Continue();
                return;
            }
            for (int i = CommandIndex + 1; i < ParentBlock.CommandList.Count; i++)
            {
                if (ParentBlock.CommandList[i] is End end && end.IndentLevel == IndentLevel)
                {
                    Continue(i + 1);
                    return;
                }
            }
            Continue(ParentBlock.CommandList.Count);
        }

        public override bool OpenBlock()
        {
            return true;
        }
    }
}
