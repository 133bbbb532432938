#!/usr/bin/env python3
"""Stand-in for the bus tracker web service (bustime/api/v1), which can't be reached here.

It answers getvehicles, getpredictions, getpatterns, getroutes, getdirections and getstops
from its own data file (bustracker.json beside it) and the clock: each vehicle runs its
pattern in a loop at its speed from its start time, and each prediction is the time it
needs for the distance left to the stop. The program reaches it through http_proxy, so the
request line carries the absolute URL.  Usage: bustracker.py [PORT]  (default 8097)
"""
import datetime, json, os, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'bustracker.json')) as f:
    DATA = json.load(f)
PATTERNS = {d['pid']: dict(d, rt=r['rt']) for r in DATA['routes'] for d in r['directions']}


def stamp(t):
    return t.strftime('%Y%m%d %H:%M')


def xml(tag, fields):
    return '<%s>%s</%s>' % (tag, ''.join('<%s>%s</%s>' % (k, escape(str(v)), k) for k, v in fields), tag)


def loop_length(pattern):
    stops = pattern['stops']
    return stops[-1][4] + (stops[-1][4] - stops[-2][4])


def position(vehicle, now):
    """Distance along its pattern in feet, looping; the start time is taken as today's."""
    h, m = map(int, vehicle['start'].split(':'))
    start = now.replace(hour=h, minute=m, second=0, microsecond=0)
    minutes = ((now - start).total_seconds() / 60) % (24 * 60)
    return minutes * vehicle['speed'] % loop_length(PATTERNS[vehicle['pid']])


def stops_ahead(vehicle, now):
    """(minutes, stop) for the next stops in order, going round into the next loop."""
    pattern = PATTERNS[vehicle['pid']]
    pos, length = position(vehicle, now), loop_length(pattern)
    ahead = [((s[4] - pos) % length, s) for s in pattern['stops']]
    return [(d / vehicle['speed'], s) for d, s in sorted(ahead) if d > 0]


def prediction(vehicle, minutes, stop, now):
    pattern = PATTERNS[vehicle['pid']]
    at = now + datetime.timedelta(minutes=minutes)
    return (at, xml('prd', [
        ('tmstmp', stamp(now)), ('typ', 'A'), ('stpnm', stop[1]), ('stpid', stop[0]),
        ('vid', vehicle['vid']), ('dstp', int(minutes * vehicle['speed'])), ('rt', vehicle['rt']),
        ('rtdir', pattern['dir']), ('des', pattern['des']), ('prdtm', stamp(at)), ('dly', 'false')]))


def answer(call, q, now):
    error = xml('error', [('msg', 'No data found for parameter')])
    if call == 'getroutes':
        return ''.join(xml('route', [('rt', r['rt']), ('rtnm', r['rtnm'])]) for r in DATA['routes'])
    if call == 'getdirections':
        return ''.join('<dir>%s</dir>' % escape(d['dir'])
                       for r in DATA['routes'] if r['rt'] == q.get('rt') for d in r['directions']) or error
    if call == 'getstops':
        return ''.join(xml('stop', [('stpid', s[0]), ('stpnm', s[1]), ('lat', s[2]), ('lon', s[3])])
                       for p in PATTERNS.values() if p['rt'] == q.get('rt') and p['dir'] == q.get('dir')
                       for s in p['stops']) or error
    if call == 'getpatterns':
        p = PATTERNS.get(int(q.get('pid', '0') or 0))
        if not p:
            return error
        pts = ''.join(xml('pt', [('seq', i + 1), ('lat', s[2]), ('lon', s[3]), ('typ', 'S'), ('stpid', s[0]),
                                 ('stpnm', s[1]), ('pdist', s[4])]) for i, s in enumerate(p['stops']))
        return '<ptr><pid>%d</pid><ln>%d</ln><rtdir>%s</rtdir>%s</ptr>' % (p['pid'], loop_length(p), p['dir'], pts)
    vehicles = DATA['vehicles']
    if call == 'getvehicles':
        found = [v for v in vehicles if str(v['vid']) in q.get('vid', '').split(',')]
        out = []
        for v in found:
            p, pos = PATTERNS[v['pid']], position(v, now)
            stops = p['stops']
            i = max(k for k, s in enumerate(stops) if s[4] <= pos)
            before = stops[i]
            # past the last stop the bus runs back to the first one, a loop length on
            after, end = (stops[i + 1], stops[i + 1][4]) if i + 1 < len(stops) else (stops[0], loop_length(p))
            share = (pos - before[4]) / (end - before[4])
            out.append(xml('vehicle', [
                ('vid', v['vid']), ('tmstmp', stamp(now)),
                ('lat', round(before[2] + (after[2] - before[2]) * share, 6)),
                ('lon', round(before[3] + (after[3] - before[3]) * share, 6)),
                ('hdg', {'North': 0, 'East': 90, 'South': 180, 'West': 270}[p['dir'].split()[0]]),
                ('pid', v['pid']), ('rt', v['rt']), ('des', p['des']), ('pdist', int(pos)), ('dly', 'false')]))
        return ''.join(out) or error
    if call == 'getpredictions':
        top = int(q.get('top', '99') or 99)
        if 'vid' in q:
            prds = [prediction(v, m, s, now) for v in vehicles
                    if str(v['vid']) == q['vid'] and v['rt'] == q.get('rt', v['rt'])
                    for m, s in stops_ahead(v, now)]
        else:
            wanted = q.get('stpid', '').split(',')
            prds = [prediction(v, m, s, now) for v in vehicles
                    for m, s in stops_ahead(v, now) if str(s[0]) in wanted]
        return ''.join(x for t, x in sorted(prds, key=lambda p: p[0])[:top]) or error
    return error


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        body = ('<?xml version="1.0"?><bustime-response>%s</bustime-response>'
                % answer(url.path.rsplit('/', 1)[-1], q, datetime.datetime.now())).encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, fmt, *args):
        pass


if __name__ == '__main__':
    ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 8097), Handler).serve_forever()
