// Stand-in for an Ember+ device: a small tree served over Ember+ by node-emberplus, for trying and testing ATF.
const { EmberServer, EmberLib } = require('node-emberplus');

const port = Number(process.argv[2] || 9000);
let count = 0;

const root = EmberServer.createTreeFromJSON([
    {
        identifier: 'Device',
        children: [
            {
                identifier: 'audio',
                children: [
                    { identifier: 'gain', type: 'integer', value: 0, access: 'readWrite' },
                    { identifier: 'name', type: 'string', value: 'main mix', access: 'readWrite' }
                ]
            },
            {
                identifier: 'count',
                func: () => [new EmberLib.FunctionArgument(EmberLib.ParameterType.integer, ++count)],
                result: [{ type: EmberLib.ParameterType.integer, value: null, name: 'count' }]
            }
        ]
    }
]);

const server = new EmberServer({ host: '127.0.0.1', port: port, tree: root });
server.on('error', e => console.error(e));
server.listen().then(() => console.log('Ember+ device listening on 127.0.0.1:' + port));
