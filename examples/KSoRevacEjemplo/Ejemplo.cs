/// <summary>
/// Ejemplo de uso de KSoRevac. Uso: KSoRevacEjemplo <host> <puerto> <usuario> <sql>
/// </summary>
using System;
using KSoRevacBD;

namespace KSoRevacEjemplo
{
    public static class Ejemplo
    {
        public static int Main(string[] args)
        {
            using (var revac = new KSoRevac())
            {
                // The host and port given here decide the server address; no server call is made
                // until ProgramLogin.
                revac.Set_Appserver(args[0], args[1]);
                object datos;
                string error;
                // A return of 1 means the login was refused: the server's text in error is printed
                // and the program exits with code 1 before any other call.
                if (revac.ProgramLogin(new object[] { args[2] }, out datos, out error) == 1)
                {
                    Console.WriteLine(error);
                    return 1;
                }
                Console.WriteLine("Fecha del servidor: " + revac.BuscarFechaServidor());
                var ret = revac.EjecutarSQL(new object[] { args[3] }, out datos, out error);
                // On 0, datos is cast to object[] and its items are joined with commas; any other
                // return prints error instead.
                Console.WriteLine("EjecutarSQL: " + ret + " " + (ret == 0 ? String.Join(", ", (object[]) datos) : error));
            }
            return 0;
        }
    }
}
