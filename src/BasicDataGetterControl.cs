/*
 * An empty class: neither constructor stores anything, and the connection target is ignored.
 */
using XManager.Model;
using XManager.DAL;

namespace XManager.Logic
{
    public class BasicDataGetterControl
    {
        public BasicDataGetterControl() { }

        public BasicDataGetterControl(Common.ConnectionTargetType connectionTarget) { }
    }
}
