/*
 * Stand-in for libsie, the native SIE reader, which can't be had here. It exports the part of the
 * C API that the project's binding declares (see ../shared/NOTES.md) and reads real SIE files:
 * the block structure, the group 0 XML metadata (through libxml2), the channels and their tags,
 * and a channel's data as records of (float64 time, uint32 length, bytes), one row each. It runs
 * no decoder programs. Built into libsie.so by the build.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <libxml/parser.h>
#include <libxml/tree.h>

#define SIE_SYNC 0x51EDA7A0u

typedef struct sie_context sie_context;

/* Every object starts with this header; the context counts the objects alive. */
typedef struct {
    int refs;
    void (*destroy)(void *self);
    sie_context *ctx;
} sie_object;

struct sie_context {
    sie_object obj;
    int live;
    void *exception;
    void *data;
    int (*set_message)(void *data, const char *message);
    int (*percent)(void *data, double percent_done);
};

typedef struct { sie_object obj; char *message; } sie_exception;
typedef struct { long offset; uint32_t group; uint32_t size; } sie_block;
typedef struct {
    sie_object obj;
    FILE *fp;
    sie_block *blocks;
    size_t num_blocks;
    xmlDocPtr doc;
    xmlNodePtr *channels;
    size_t num_channels;
} sie_file;
typedef struct { sie_object obj; sie_file *file; xmlNodePtr node; uint32_t group; xmlChar *name; } sie_channel;
typedef struct { sie_object obj; sie_file *file; size_t next; sie_channel *current; } sie_iterator;
typedef struct { sie_object obj; xmlChar *value; } sie_tag;
typedef struct { void *ptr; size_t size; int reserved; } sie_raw;
typedef struct { sie_object obj; unsigned char *data; size_t num_rows; sie_raw *raw; } sie_output;
typedef struct { sie_object obj; sie_channel *channel; size_t *blocks; size_t num_blocks; size_t next; sie_output *output; } sie_spigot;

static void *sie_new(sie_context *ctx, size_t size, void (*destroy)(void *))
{
    sie_object *o = calloc(1, size);
    o->refs = 1;
    o->destroy = destroy;
    o->ctx = ctx;
    __atomic_add_fetch(&ctx->live, 1, __ATOMIC_SEQ_CST);
    return o;
}

void *sie_retain(void *obj)
{
    if (obj)
        __atomic_add_fetch(&((sie_object *)obj)->refs, 1, __ATOMIC_SEQ_CST);
    return obj;
}

/* The context itself lives on until its last object is gone. */
void sie_release(void *obj)
{
    sie_object *o = obj;
    if (!o || __atomic_sub_fetch(&o->refs, 1, __ATOMIC_SEQ_CST) > 0)
        return;
    sie_context *ctx = o->ctx;
    if (o == &ctx->obj) {
        if (__atomic_load_n(&ctx->live, __ATOMIC_SEQ_CST) == 0)
            free(ctx);
        return;
    }
    if (o->destroy)
        o->destroy(o);
    free(o);
    if (__atomic_sub_fetch(&ctx->live, 1, __ATOMIC_SEQ_CST) == 0 && __atomic_load_n(&ctx->obj.refs, __ATOMIC_SEQ_CST) == 0)
        free(ctx);
}

void sie_free(void *p)
{
    free(p);
}

void *sie_context_new(void)
{
    sie_context *ctx = calloc(1, sizeof *ctx);
    ctx->obj.refs = 1;
    ctx->obj.ctx = ctx;
    return ctx;
}

int sie_context_done(void *ctx_obj)
{
    sie_context *ctx = ctx_obj;
    sie_release(ctx->exception);
    ctx->exception = NULL;
    int live = ctx->live;
    sie_release(ctx);
    return live;
}

void sie_set_progress_callbacks(void *ctx_obj, void *data, int (*set_message)(void *, const char *),
                                int (*percent)(void *, double))
{
    sie_context *ctx = ((sie_object *)ctx_obj)->ctx;
    ctx->data = data;
    ctx->set_message = set_message;
    ctx->percent = percent;
}

static void exception_destroy(void *self)
{
    free(((sie_exception *)self)->message);
}

/* Leaves an exception on the context and returns NULL, as a failed call does. */
static void *sie_fail(sie_context *ctx, const char *format, ...)
{
    sie_exception *e = sie_new(ctx, sizeof *e, exception_destroy);
    va_list args;
    va_start(args, format);
    if (vasprintf(&e->message, format, args) < 0)
        e->message = NULL;
    va_end(args);
    sie_release(ctx->exception);
    ctx->exception = e;
    return NULL;
}

void *sie_get_exception(void *ctx_obj)
{
    sie_context *ctx = ((sie_object *)ctx_obj)->ctx;
    void *e = ctx->exception;
    ctx->exception = NULL;
    return e;
}

const char *sie_report(void *exception)
{
    return ((sie_exception *)exception)->message;
}

static uint32_t be32(const unsigned char *p)
{
    return (uint32_t)p[0] << 24 | (uint32_t)p[1] << 16 | (uint32_t)p[2] << 8 | p[3];
}

static void file_destroy(void *self)
{
    sie_file *f = self;
    fclose(f->fp);
    free(f->blocks);
    free(f->channels);
    if (f->doc)
        xmlFreeDoc(f->doc);
}

static int is_element(xmlNodePtr node, const char *name)
{
    return node->type == XML_ELEMENT_NODE && xmlStrcmp(node->name, BAD_CAST name) == 0;
}

static void add_channel(sie_file *f, xmlNodePtr node)
{
    f->channels = realloc(f->channels, (f->num_channels + 1) * sizeof *f->channels);
    f->channels[f->num_channels++] = node;
}

/* Reads the metadata, a <sie> element that is never closed, and finds its channels; frees xml. */
static int parse_metadata(sie_file *f, char *xml, size_t length)
{
    static const char end[] = "</sie>";
    xml = realloc(xml, length + sizeof end);
    memcpy(xml + length, end, sizeof end);
    f->doc = xmlReadMemory(xml, (int)(length + sizeof end - 1), NULL, NULL, XML_PARSE_NONET | XML_PARSE_NOERROR | XML_PARSE_NOWARNING);
    free(xml);
    xmlNodePtr root = f->doc ? xmlDocGetRootElement(f->doc) : NULL;
    if (!root || !is_element(root, "sie"))
        return 0;
    for (xmlNodePtr node = root->children; node; node = node->next) {
        if (is_element(node, "ch"))
            add_channel(f, node);
        else if (is_element(node, "test"))
            for (xmlNodePtr child = node->children; child; child = child->next)
                if (is_element(child, "ch"))
                    add_channel(f, child);
    }
    return 1;
}

void *sie_file_open(void *ctx_obj, const char *name)
{
    sie_context *ctx = ((sie_object *)ctx_obj)->ctx;
    FILE *fp = fopen(name, "rb");
    if (!fp)
        return sie_fail(ctx, "could not open '%s': %s", name, strerror(errno));
    sie_file *f = sie_new(ctx, sizeof *f, file_destroy);
    f->fp = fp;
    fseek(fp, 0, SEEK_END);
    long total = ftell(fp), pos = 0;
    rewind(fp);
    char *xml = NULL;
    size_t xml_length = 0;
    int shown = -1;
    if (ctx->set_message && ctx->set_message(ctx->data, "Reading SIE file"))
        goto aborted;
    while (pos < total) {
        unsigned char head[12], tail[8];
        if (total - pos < 20 || fread(head, 1, sizeof head, fp) != sizeof head)
            goto invalid;
        uint32_t size = be32(head), group = be32(head + 4), payload = size - 20;
        if (be32(head + 8) != SIE_SYNC || size < 20 || size > total - pos)
            goto invalid;
        if (group == 0) {
            xml = realloc(xml, xml_length + payload + 1);
            if (fread(xml + xml_length, 1, payload, fp) != payload)
                goto invalid;
            xml_length += payload;
        } else {
            fseek(fp, payload, SEEK_CUR);
        }
        if (fread(tail, 1, sizeof tail, fp) != sizeof tail || be32(tail + 4) != size)
            goto invalid;
        f->blocks = realloc(f->blocks, (f->num_blocks + 1) * sizeof *f->blocks);
        f->blocks[f->num_blocks++] = (sie_block){ pos + 12, group, payload };
        pos += size;
        int percent = (int)(pos * 100 / total);
        if (percent != shown) {
            shown = percent;
            if (ctx->percent && ctx->percent(ctx->data, percent))
                goto aborted;
        }
    }
    if (!parse_metadata(f, xml, xml_length)) {
        xml = NULL;
        goto invalid;
    }
    return f;
aborted:
    free(xml);
    sie_release(f);
    return sie_fail(ctx, "operation aborted");
invalid:
    free(xml);
    sie_release(f);
    return sie_fail(ctx, "'%s' is not a valid SIE file", name);
}

static void iterator_destroy(void *self)
{
    sie_iterator *it = self;
    sie_release(it->current);
    sie_release(it->file);
}

void *sie_get_channels(void *ref)
{
    sie_file *f = ref;
    sie_iterator *it = sie_new(f->obj.ctx, sizeof *it, iterator_destroy);
    it->file = sie_retain(f);
    return it;
}

static void channel_destroy(void *self)
{
    sie_channel *ch = self;
    xmlFree(ch->name);
    sie_release(ch->file);
}

void *sie_iterator_next(void *iter)
{
    sie_iterator *it = iter;
    sie_release(it->current);
    it->current = NULL;
    if (it->next >= it->file->num_channels)
        return NULL;
    sie_channel *ch = sie_new(it->obj.ctx, sizeof *ch, channel_destroy);
    ch->file = sie_retain(it->file);
    ch->node = it->file->channels[it->next++];
    ch->name = xmlGetProp(ch->node, BAD_CAST "name");
    xmlChar *group = xmlGetProp(ch->node, BAD_CAST "group");
    ch->group = group ? (uint32_t)strtoul((const char *)group, NULL, 10) : 0;
    xmlFree(group);
    return it->current = ch;
}

const char *sie_get_name(void *ref)
{
    return (const char *)((sie_channel *)ref)->name;
}

static void tag_destroy(void *self)
{
    xmlFree(((sie_tag *)self)->value);
}

/* Only the channel's direct <tag> children are its own; those under <dim> are not. */
void *sie_get_tag(void *ref, const char *id)
{
    sie_channel *ch = ref;
    for (xmlNodePtr node = ch->node->children; node; node = node->next) {
        if (!is_element(node, "tag"))
            continue;
        xmlChar *tag_id = xmlGetProp(node, BAD_CAST "id");
        int found = tag_id && xmlStrcmp(tag_id, BAD_CAST id) == 0;
        xmlFree(tag_id);
        if (found) {
            sie_tag *tag = sie_new(ch->obj.ctx, sizeof *tag, tag_destroy);
            tag->value = xmlNodeGetContent(node);
            return tag;
        }
    }
    return NULL;
}

char *sie_tag_get_value(void *tag)
{
    xmlChar *value = ((sie_tag *)tag)->value;
    return value ? strdup((const char *)value) : NULL;
}

static void spigot_destroy(void *self)
{
    sie_spigot *s = self;
    sie_release(s->output);
    free(s->blocks);
    sie_release(s->channel);
}

void *sie_attach_spigot(void *ref)
{
    sie_channel *ch = ref;
    sie_file *f = ch->file;
    sie_spigot *s = sie_new(ch->obj.ctx, sizeof *s, spigot_destroy);
    s->channel = sie_retain(ch);
    s->blocks = malloc((f->num_blocks + 1) * sizeof *s->blocks);
    for (size_t i = 0; i < f->num_blocks; i++)
        if (f->blocks[i].group == ch->group)
            s->blocks[s->num_blocks++] = i;
    return s;
}

static void output_destroy(void *self)
{
    sie_output *out = self;
    free(out->raw);
    free(out->data);
}

/* One output per block of the channel's group; a record cut short ends the block. */
void *sie_spigot_get(void *spigot)
{
    sie_spigot *s = spigot;
    sie_release(s->output);
    s->output = NULL;
    if (s->next >= s->num_blocks)
        return NULL;
    sie_block *b = &s->channel->file->blocks[s->blocks[s->next++]];
    FILE *fp = s->channel->file->fp;
    sie_output *out = sie_new(s->obj.ctx, sizeof *out, output_destroy);
    out->data = malloc(b->size + 1);
    fseek(fp, b->offset, SEEK_SET);
    size_t length = fread(out->data, 1, b->size, fp);
    out->raw = malloc((length / 12 + 1) * sizeof *out->raw);
    for (size_t at = 0; length - at >= 12 && be32(out->data + at + 8) <= length - at - 12;) {
        uint32_t size = be32(out->data + at + 8);
        out->raw[out->num_rows++] = (sie_raw){ out->data + at + 12, size, 0 };
        at += 12 + size;
    }
    return s->output = out;
}

size_t sie_spigot_seek(void *spigot, size_t block)
{
    sie_spigot *s = spigot;
    s->next = block < s->num_blocks ? block : s->num_blocks;
    return s->next;
}

size_t sie_spigot_tell(void *spigot)
{
    return ((sie_spigot *)spigot)->next;
}

size_t sie_output_get_num_rows(void *out)
{
    return ((sie_output *)out)->num_rows;
}

/* Dimension 1 holds the raw message bytes; dimension 0, the time, is not raw. */
void *sie_output_get_raw(void *out, size_t dim)
{
    return dim == 1 ? ((sie_output *)out)->raw : NULL;
}
