/*
 * Holds a health value that Damage reduces and a static method multiplies.
 */
namespace DorviRaTester
{
    public class TestClass
    {
        /// <summary>
        /// Static, so every instance shares one value, and each constructor call overwrites it.
        /// </summary>
        static int health;
        public int Health {
            get { return health; }
            set { health = value; }
        }

        public TestClass(int aHealth) { health = aHealth; }
        public TestClass() : this(100) { }

        public void Damage(int aAmt) { health -= aAmt; }
        public static void DoSomethingStatic(int aMult) { health *= aMult;   }

        public override string ToString()
        {
            return "TestClass, health " + health;
        }
    }
}
