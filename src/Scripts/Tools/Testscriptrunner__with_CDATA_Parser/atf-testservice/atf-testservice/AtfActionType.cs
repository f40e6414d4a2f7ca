namespace atftestservice
{
    public enum ActionType { setAttribute, getAttribute, localFunction, emberFunction, none }
}
