/*
 * The kinds of assert, parsed from the lowercased XML type. The value none is rejected.
 */
namespace atftestservice
{
    public enum AssertType
    {
        equals,
        notnull,
        isnull,
        notequals,
        fail,
        pass,
        none
    }
}
