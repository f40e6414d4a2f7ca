/*
 * Lists the kinds of action a test step can request, with none as the empty case.
 */
namespace atftestservice
{
    public enum AtfActionType { setAttribute, getAttribute, localFunction, emberFunction, none }
}
