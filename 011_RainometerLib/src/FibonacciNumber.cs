/*
 * Holds a position in the Fibonacci sequence as a mutable object; ++ advances it in place and
 * prints the new term, and the implicit int conversion reads the current term.
 */
using System;

namespace RainometerLib {
    public class FibonacciNumber {
        private int current;
        private int last;
      
        public FibonacciNumber() {
            this.current = 1;
            this.last = 0;
        }

        public static FibonacciNumber operator ++(FibonacciNumber n) {
            n.increase();
            Console.WriteLine("Current Fibonacci value: " + n.current);

            return n;
        }

        public static implicit operator int(FibonacciNumber n) {
            return n.current;
        }

        private void increase() {
            int temp = this.current;
            // Starting from current 1 and last 0, successive calls give 1, 2, 3, 5.
            this.current = this.current + this.last;
            this.last = temp;
        }
    }
}
