namespace ShareXayDung.Models
{
}
