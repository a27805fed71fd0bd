// Stand-in for the Chilkat mail COM library (CHILKATMAILLib2, ChilkatMail.dll), which is not served here.
// MainForm only creates ChilkatEmail2 to learn whether the COM class is there; it has no members.
namespace CHILKATMAILLib2
{
    public class ChilkatEmail2
    {
    }
}
