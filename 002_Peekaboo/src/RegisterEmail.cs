using System.Windows.Forms;

namespace Peekaboo
{
    public partial class RegisterEmail : Form
    {
    }
}
