// Stand-in for Rewired's InputAction and ActionElementMap (not the real package): a named action, and one binding of it to a controller element.
namespace Rewired
{
    public sealed class InputAction
    {
        internal InputAction(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; private set; }

        public string name { get; private set; }
    }

    public sealed class ActionElementMap
    {
        internal ActionElementMap(Controller controller, int actionId, string elementIdentifierName)
        {
            this.controller = controller;
            this.actionId = actionId;
            this.elementIdentifierName = elementIdentifierName;
        }

        internal Controller controller { get; private set; }

        public int actionId { get; private set; }

        /// <summary>The element's name, e.g. "Space" or "Left Mouse Button".</summary>
        public string elementIdentifierName { get; private set; }
    }
}
