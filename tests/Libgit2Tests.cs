/*
 * Checks that disposing a Libgit2.Repository a second time does not throw.
 */
using Xunit;

namespace Tests
{
    public class Libgit2Tests
    {
        [Fact]
        public void DisposeTwiceDoesNotThrow()
        {
            var repository = new Libgit2.Repository();
            repository.Dispose();
            repository.Dispose();
        }
    }
}
