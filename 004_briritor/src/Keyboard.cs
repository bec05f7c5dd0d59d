namespace briritor
{
}
