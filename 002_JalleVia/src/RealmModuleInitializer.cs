/*
 * Adds TinNhanGroup, Messageobj_v2 and DanhBaRealm to the Realm default schema types;
 * Preserve(AllMembers = true) stops the linker from stripping this class.
 */
using Realms;
using JalleVia.Models.Main;
using JalleVia.Models.Realm_data;
using Xamarin.Forms.Internals;
using JalleVia.Models.Chats;
using Realms.Schema ;
using Xamarin.Forms;

[Xamarin.Forms.Internals.Preserve(AllMembers = true)]
class RealmModuleInitializer
{
    public static void Initialize()
    {
		RealmSchema.AddDefaultTypes(new[] { typeof(TinNhanGroup), typeof(Messageobj_v2), typeof(DanhBaRealm) });
	}
}
