// Stand-in for Forks.Utils.EmitUtil, IL emitting helpers.
using System.Reflection.Emit;

namespace Forks.Utils {

    public static class EmitUtil {

        /// <summary>Emits the shortest load of argument <paramref name="index"/>.</summary>
        public static void LoadArg(ILGenerator ilgen, int index) {
            switch (index) {
                case 0: ilgen.Emit(OpCodes.Ldarg_0); break;
                case 1: ilgen.Emit(OpCodes.Ldarg_1); break;
                case 2: ilgen.Emit(OpCodes.Ldarg_2); break;
                case 3: ilgen.Emit(OpCodes.Ldarg_3); break;
                default:
                    if (index <= byte.MaxValue) ilgen.Emit(OpCodes.Ldarg_S, (byte)index);
                    else ilgen.Emit(OpCodes.Ldarg, (short)index);
                    break;
            }
        }
    }
}
