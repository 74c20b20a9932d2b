using Peekaboo;
using Xunit;

namespace Peekaboo.Classic.Tests
{
    public class RegisterTests
    {
        [Fact]
        public void UnreadableMachineIdRegistersNothing()
        {
            TestLibrary.Fresh();
            // Mono has no WMI, so the machine id cannot be read here.
            Assert.Null(Register.GetComputerGUID());
            foreach (string code in new[] { "_ERROR_", "Invalid Entry", "", null, "ABCDEFGHIJKLMNOPQRST" })
                Assert.False(Register.TestRegistration(code));

            // A stored code that was once the failure text no longer passes at start either.
            Library.RegisterPeekaboo("_ERROR_");
            Assert.False(Library.IsRegistered);
            Library.InitLibrary();
            Assert.False(Library.IsRegistered);
        }
    }
}
