/*
 * Pairs an assertion with the Node path it refers to; a TestCase holds one as its result.
 */
namespace atftestservice
{
    public class AtfResult
    {
        public AtfResult()
        {

        }
        public AtfAssert Assert { get; set; }
        public Node node { get; set; }
    }
}
