using System.Linq;
using SpaceBuilder.Components;

namespace SpaceBuilder.Tests
{
    /// <summary>Base of the tests of a part's pages on the started site: new members, signed in, and the seeded areas.</summary>
    public abstract class PageTest : ComponentTest
    {
        protected static User NewUser()
        {
            string name = TestData.Unique();
            return Users.Create(new User { UserName = name, Password = "secret", NickName = "昵称" + name });
        }

        protected static Site SignedIn(User user)
        {
            Site site = new Site();
            site.SignIn(user.UserName, "secret");
            return site;
        }

        protected static int Area(string name)
        {
            return Areas.GetAllAreas().First(a => a.Name == name).AreaID;
        }
    }
}
