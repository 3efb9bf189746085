/*
 * One login-control rule: the login URL it applies to, a condition, and whether a match lets the
 * login through. Permit is false unless set.
 */
namespace Quasalia.MainSystem.LoginControls
{
    [Forks.Utils.ContentProperty("Condition")]
    public class Item
    {
        private string loginUrl = null;

        public string LoginUrl
        {
            get { return loginUrl; }
            set { loginUrl = value; }
        }

        private string name = null;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private bool permit;

        public bool Permit
        {
            get { return permit; }
            set { permit = value; }
        }

        /// <summary>
        /// Must be set on any item whose LoginUrl can match, because GetMatchedItem calls it
        /// without a null check.
        /// </summary>
        private ICondition condition = null;

        public ICondition Condition
        {
            get { return condition; }
            set { condition = value; }
        }
    }
}
