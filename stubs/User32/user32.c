/*
 * Stand-in for Windows' User32.dll under Mono (built as libUser32.so).
 * Serves the two calls qiyeManager makes: FindWindow finds an open form by its title through
 * System.Windows.Forms.Application.OpenForms; SendMessage hands the message to Mono's
 * XplatUI.SendMessage, which runs the form's WndProc on its own thread.
 * Its symbols resolve inside the running mono process.
 */
#include <string.h>
#include <stdint.h>
#include <mono/jit/jit.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/debug-helpers.h>
#include <mono/metadata/threads.h>

static MonoImage *swf;

static void find_swf(MonoAssembly *assembly, void *data)
{
    MonoImage *image = mono_assembly_get_image(assembly);
    if (strcmp(mono_image_get_name(image), "System.Windows.Forms") == 0)
        swf = image;
}

static MonoMethod *method(MonoImage *image, const char *name)
{
    MonoMethodDesc *desc = mono_method_desc_new(name, 1);
    MonoMethod *m = mono_method_desc_search_in_image(desc, image);
    mono_method_desc_free(desc);
    return m;
}

static MonoObject *call(MonoMethod *m, void *obj, void **args)
{
    MonoObject *exc = NULL;
    if (obj)
        m = mono_object_get_virtual_method(obj, m);
    MonoObject *ret = mono_runtime_invoke(m, obj, args, &exc);
    return exc ? NULL : ret;
}

static int prepare(void)
{
    MonoDomain *domain = mono_domain_get();
    mono_thread_attach(domain ? domain : mono_get_root_domain());
    if (!swf)
        mono_assembly_foreach((MonoFunc)find_swf, NULL);
    return swf != NULL;
}

int FindWindow(const char *lpClassName, const char *lpWindowName)
{
    if (!prepare() || !lpWindowName)
        return 0;
    MonoImage *corlib = mono_get_corlib();
    MonoObject *forms = call(method(swf, "System.Windows.Forms.Application:get_OpenForms()"), NULL, NULL);
    if (!forms)
        return 0;
    MonoObject *boxed = call(method(corlib, "System.Collections.ReadOnlyCollectionBase:get_Count()"), forms, NULL);
    int count = boxed ? *(int *)mono_object_unbox(boxed) : 0;
    for (int i = 0; i < count; i++) {
        void *args[1] = { &i };
        MonoObject *form = call(method(swf, "System.Windows.Forms.FormCollection:get_Item(int)"), forms, args);
        if (!form)
            continue;
        MonoObject *text = call(method(swf, "System.Windows.Forms.Control:get_Text()"), form, NULL);
        if (!text)
            continue;
        char *utf8 = mono_string_to_utf8((MonoString *)text);
        int same = strcmp(utf8, lpWindowName) == 0;
        mono_free(utf8);
        if (same) {
            MonoObject *handle = call(method(swf, "System.Windows.Forms.Control:get_Handle()"), form, NULL);
            return handle ? (int)(intptr_t)*(void **)mono_object_unbox(handle) : 0;
        }
    }
    return 0;
}

intptr_t SendMessage(int hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
    if (!prepare())
        return 0;
    intptr_t hwnd = hWnd;
    void *args[4] = { &hwnd, &msg, &wParam, &lParam };
    MonoObject *ret = call(method(swf, "System.Windows.Forms.XplatUI:SendMessage(intptr,System.Windows.Forms.Msg,intptr,intptr)"), NULL, args);
    return ret ? (intptr_t)*(void **)mono_object_unbox(ret) : 0;
}
