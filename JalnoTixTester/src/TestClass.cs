/*
 * A sample type whose health lives in one static field, so every instance's property,
 * constructors, Damage and ToString share one number.
 */
namespace JalnoTixTester
{
    public class TestClass
    {
        /// <summary>
        /// Static, so constructing any new instance resets health for all others.
        /// </summary>
        static int health;
        public int Health { get { return health; } set { health = value; } }

        public TestClass(int aHealth)
        {
            health = aHealth;
        }

        public TestClass()
            : this(100)
        {
        }

        public void Damage(int aAmt)
        {
            health -= aAmt;
        }

        public static void DoSomethingStatic(int aMult)
        {
            health *= aMult;
        }

        public override string ToString()
        {
            return "TestClass, health " + health;
        }
    }
}
