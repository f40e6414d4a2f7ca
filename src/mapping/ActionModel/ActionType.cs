/*
 * The kinds of action. ActionMapper gives the value none no executor.
 */
namespace atftestservice
{
    public enum ActionType
    {
        getattribute,
        setattribute,
        emberfunction,
        getnodename,
        none
    }
}
