/*
 * Creates a NordeNo from three command-line arguments, prints each listed user's fields
 * tab-separated, then prints its message.
 */
#:project ../src/server/lib/NordeNo.csproj
using BRIDATO;

NordeNo nordeNo = new NordeNo(args[0], args[1], args[2]);
foreach (NordeNoUser user in nordeNo.getListUser())
{
    Console.WriteLine(string.Join("\t", user.samaccountname, user.cn, user.azuser, user.azserv, user.distinguishedName));
}
Console.WriteLine(nordeNo.message);
