// Stand-in for Fungus.Command (Fungus): one step of a Block; OnEnter runs it, Continue hands the Block the next index.
using UnityEngine;

namespace Fungus
{
    public abstract class Command : MonoBehaviour
    {
        [SerializeField]
        protected int indentLevel;

        /// Set by the Block when it runs.
        public virtual int CommandIndex { get; set; }

        public virtual int IndentLevel
        {
            get { return indentLevel; }
            set { indentLevel = value; }
        }

        /// Set by the Block when it runs.
        public virtual Block ParentBlock { get; set; }

        /// Runs the command; it must call Continue when done.
        public virtual void OnEnter()
        {
        }

        public virtual void Continue()
        {
            Continue(CommandIndex + 1);
        }

        /// Goes on at that index of the Block's command list (past the end finishes the Block).
        public virtual void Continue(int nextCommandIndex)
        {
            if (ParentBlock != null)
            {
                ParentBlock.JumpToCommandIndex = nextCommandIndex;
            }
        }

        /// The commands after this one are indented one level more (as inside a While).
        public virtual bool OpenBlock()
        {
            return false;
        }

        /// This command ends the indented commands above it (as an End).
        public virtual bool CloseBlock()
        {
            return false;
        }

        public virtual Color GetButtonColor()
        {
            return Color.white;
        }
    }
}
