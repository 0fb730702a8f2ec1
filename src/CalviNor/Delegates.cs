/*
 * Callback signatures; MethodVoid serves back-key handlers, popup actions and Localization's
 * language-change event.
 */
namespace CalviNor
{
    public delegate void MethodVoid();
    public delegate void MethodInt(int value);
    public delegate void MethodBool(bool value);
    public delegate void TimeUpdate(float deltaTime);
}
